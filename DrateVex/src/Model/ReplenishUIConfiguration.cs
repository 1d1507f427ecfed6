/*
 * Sets the replenish screen's behaviour: pallets, exiting and filtering are allowed, batch and
 * expiry handling follow program settings, and the menu offers hide line, line and order resets,
 * refresh, submit, exit and back, each with a caption and a hint.
 */
using System.Linq;
using DrateVex.Config;

namespace DrateVex.Model
{
    public class ReplenishUIConfiguration : BaseUiConfiguration
    {
        public ReplenishUIConfiguration()
            : base()
        {
            PalletsAllowed = true;
            // The false is overwritten at once; scan picking is on only when BarcodeTranslation
            // equals 4.
            this.AllowScanPick = false;
            AllowScanPick = ProgramSettings.Instance.BarcodeTranslation == 4;
            this.AllowToExitNonCompletedOrder = true;
            this.FilterApplied = false;
            this.ShowFilterButton = true;
            this.PromptBeforeSubmittingNonCompletedOrder = false;
            this.ShowCurrentLocation = false;

            // Whether the server handles batch and expiry is taken from the Replenish settings
            // rather than fixed here.
            this.ItemBatchHandledByServer = ProgramSettings.Instance.Replenish_AutoPickBatch;
            this.ItemExpiryHandledByServer = ProgramSettings.Instance.Replenish_AutoPickExpiryDate;

            this.AllowOverPick = OverPickMode.Allow;
            this.UseLargeItemInfo = true;
        }

        public override string GetFilterText()
        {
            // FilterApplied starts false, so the first text shown is "NonPicked".
            if (this.FilterApplied) return "Show All";
            return "NonPicked";
        }

        public override MenuAction[] GetMenuActions()
        {
            return new MenuAction[] {
                MenuAction.CompleteLine,
                MenuAction.ResetLinePickings,
                MenuAction.ResetOrderPickings,
                MenuAction.RefreshOrder,
                MenuAction.Submit,
                MenuAction.ExitPicking,
                MenuAction.None

            };
        }

        public override string GetMenuActionText(MenuAction index)
        {
            // Each text is a caption and a hint joined by '|'; any other action falls back to the
            // base text.
            switch (index)
            {
                case MenuAction.CompleteLine:
                    return "Hide Line" + '|' + "Hide current line";
                case MenuAction.ResetLinePickings:
                    return "Reset Line" + '|' + "Reset selected line picks";
                case MenuAction.ResetOrderPickings:
                    return "Reset Order" + '|' + "Reset all picks";
                case MenuAction.RefreshOrder:
                    return "Refresh" + '|' + "Update data from the server";
                case MenuAction.Submit:
                    return "Done " +'|' + "Ready to deliver"; 
                case MenuAction.ExitPicking:
                    return "Exit" + '|' + "Terminate current replenishment";
                case MenuAction.None:
                    return "<- Back" + '|' + "Do nothing";
                default:
                    return base.GetMenuActionText(index);
            }
        }
    }
}
