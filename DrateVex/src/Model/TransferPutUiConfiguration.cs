/*
 * UI settings for the put-away side of a transfer, keyed to the destination location setting
 * instead of the source. Over-picking is refused, picks may come from inventory and the item's
 * location is ignored, and the filter and tick buttons are shown. AllowToChangeLocation is not set
 * here, so it keeps the base value.
 */
using DrateVex.Config;

namespace DrateVex.Model
{
    public class TransferPutUiConfiguration : BaseUiConfiguration
    {
        public TransferPutUiConfiguration()
        {
            ShowCurrentLocation = LocationHelper.IsOrderLocation(
                    ProgramSettings.Instance.Transfer_Dst_Location);
            AllowScanPick = true;
            AllowOverPick = OverPickMode.NotAllowed;
            AllowPickFromInventory = true;
            ItemIgnoreLocation = true;
            AllowToExitNonCompletedOrder = true;
            AllowToManuallyActiveItem = true;
            ShowFilterButton = true;
            ShowMenuButton = true;
            ShowSubmitButton = false;
            ShowTickButton = true;
        }

        public override MenuAction[] GetMenuActions()
        {
            return new[]
            {
                MenuAction.ResetLinePickings,
                MenuAction.ResetOrderPickings,
                MenuAction.Submit,
                MenuAction.ExitPicking,
                MenuAction.None,
            };
        }

        /// <summary>
        /// Same "title|description" format as the pick configuration; here Submit means the put
        /// away is done and ExitPicking goes back to picking.
        /// </summary>
        public override string GetMenuActionText(MenuAction index)
        {
            switch (index)
            {
                case MenuAction.ResetLinePickings:
                    return @"Reset Item|Restart put away for the selected item.";
                case MenuAction.ResetOrderPickings:
                    return @"Reset All Items|Restart put away for all items.";
                case MenuAction.Submit:
                    return @"Done|I've put away all items.";
                case MenuAction.ExitPicking:
                    return @"Exit|Exit current put away and go back to picking.";
                case MenuAction.None:
                    return @"<- Back|Do nothing";
            }
            return base.GetMenuActionText(index);
        }
    }
}
