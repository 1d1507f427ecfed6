/*
 * Sets up the put-away screen: pallets are allowed, scan picking is off, and an unfinished put
 * away can't be exited. It rewords the shared picking menu and filter captions for put away, and
 * uses the base captions for any other menu action.
 */
using System.Linq;
using DrateVex;
using DrateVex.Config;
using DrateVex.Model;

namespace DrateVex.Model
{
    public class PutAwayUiConfiguration : BaseUiConfiguration
    {
        #region Constructors (1)

        public PutAwayUiConfiguration()
            : base()
        {
            PalletsAllowed = true;
            AllowScanPick = false;
            AllowToExitNonCompletedOrder = false;
            PromptBeforeSubmittingNonCompletedOrder = false;
            ShowCurrentLocation = LocationHelper.IsOrderLocation(ProgramSettings.Instance.Putaway_Dst_Location);
        }

        #endregion Constructors

        #region Public Methods (2)

        public override string GetFilterText()
        {
            // With a filter applied the button offers to show every line; otherwise it offers only
            // the lines still to put.
            if (FilterApplied)
                return "Show All";

            return "To Put";
        }
        /// <summary>
        /// Each caption joins a short label and a longer description with a bar, so CompleteLine
        /// gives "Hide Line" and "Hide selected line".
        /// </summary>
        public override string GetMenuActionText(MenuAction index)
        {
            switch (index)
            {
                case MenuAction.CompleteLine:
                    return "Hide Line|Hide selected line";
                case MenuAction.ResetLinePickings:
                    return "Reset Line|Reset selected line put aways";
                case MenuAction.ResetOrderPickings:
                    return "Reset All|Reset all put aways";
                case MenuAction.RefreshOrder:
                    return "Refresh|Update put aways from the server";
                case MenuAction.Submit:
                    return "Submit|Send put aways";
                case MenuAction.ExitPicking:
                    return "Exit|Terminate current put away";
                case MenuAction.None:
                    return "<- Back|Do nothing";
            }
            return base.GetMenuActionText(index);
        }

        #endregion Public Methods
    }
}
