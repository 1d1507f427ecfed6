/*
 * UI settings for the picking side of a transfer. Scan picking, exiting an unfinished order and
 * manual item activation are allowed, while the filter, submit and tick buttons are hidden and
 * location changes are off. The current location is shown only when the configured source location
 * is an order location. The menu lists reset item, reset all, finish, exit and back.
 */
using DrateVex.Config;

namespace DrateVex.Model
{
    public class TransferPickUiConfiguration : BaseUiConfiguration
    {
        public TransferPickUiConfiguration()
        {
            ShowCurrentLocation = LocationHelper.IsOrderLocation(
                    ProgramSettings.Instance.Transfer_Src_Location);
            AllowScanPick = true;
            AllowToExitNonCompletedOrder = true;
            AllowToManuallyActiveItem = true;
            ShowFilterButton = false;
            ShowMenuButton = true;
            ShowSubmitButton = false;
            ShowTickButton = false;
            AllowToChangeLocation = false;
        }

        public override MenuAction[] GetMenuActions()
        {
            return new []
            {
                MenuAction.ResetLinePickings,
                MenuAction.ResetOrderPickings,
                MenuAction.Submit,
                MenuAction.ExitPicking,
                MenuAction.None,
            };
        }

        public override string GetMenuActionText(MenuAction index)
        {
            // Each text is a title and a description separated by '|'; any action not listed here
            // falls back to the base text.
            switch (index)
            {
                case MenuAction.ResetLinePickings:
                    return @"Reset Item|Reset selected item pickings";
                case MenuAction.ResetOrderPickings:
                    return @"Reset All Items|Reset all pickings";
                case MenuAction.Submit:
                    return @"Finish Picking|I have finished picking and want to put items away.";
                case MenuAction.ExitPicking:
                    return @"Exit|Terminate current picking";
                case MenuAction.None:
                    return @"<- Back|Do nothing";
            }
            return base.GetMenuActionText(index);
        }
    }
}
