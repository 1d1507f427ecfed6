/*
 * Configures the receiving screen. The constructor sets the behaviour flags, several of them read
 * from ProgramSettings. The overrides supply the filter text and menu entries, falling back to the
 * base class for actions not listed.
 */
using DrateVex.Config;

namespace DrateVex.Model
{
    /// <summary>
    /// create content for the main reciept menu
    /// </summary>
    public class ReceivalUiConfiguration : BaseUiConfiguration
    {
        public ReceivalUiConfiguration()
        {
            PalletsAllowed = true;
            AllowScanPick = false;
            // Ends up true only when BarcodeTranslation equals 4; the preceding false is
            // overwritten.
            AllowScanPick = DrateVex.Config.ProgramSettings.Instance.BarcodeTranslation == 4;
            AllowToExitNonCompletedOrder = true;
            FilterApplied = true;
            PromptBeforeSubmittingNonCompletedOrder = true;
            ShowCurrentLocation = LocationHelper.IsOrderLocation(DrateVex.Config.ProgramSettings.Instance.Receiving_Location);
            AllowOverPick = DrateVex.Config.ProgramSettings.Instance.Receive_OverPickMode;
        }

        public override string GetFilterText()
        {
            // FilterApplied starts true, so the first text shown is Show All; when it is false the
            // text is To Rcv.
            if (FilterApplied) return "Show All";
            return "To Rcv.";
        }

        public override string GetMenuActionText(MenuAction index)
        {
            switch (index)
            {
                // Each entry is a short label and a longer description separated by a pipe
                // character.
                case MenuAction.CompleteLine: return "Complete Line|Complete selected line";
                case MenuAction.Completeorder: return "Complete order|Complete all non completed lines";
                case MenuAction.ResetLinePickings: return "Reset Line|Reset selected line receipt";
                case MenuAction.ResetOrderPickings: return "Reset Order|Reset order receipt";
                case MenuAction.RefreshOrder: return "Refresh|Update order from the server";
                case MenuAction.Submit: return "Submit|Send current receipt";
                case MenuAction.ExitPicking: return "Exit|Terminate current receipt";
                case MenuAction.None: return "<- Back|Do nothing";
                default: return base.GetMenuActionText(index);
            }
        }
    }
}
