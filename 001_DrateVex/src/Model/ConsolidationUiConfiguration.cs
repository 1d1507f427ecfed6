/*
 * Supplies the consolidation picking screen's settings: it starts with AllowOverPick set to 1 and
 * offers a menu of line reset, order reset, exit and back, each with a label and a description.
 */
namespace DrateVex.Model
{
    public class ConsolidationUiConfiguration
    : BaseUiConfiguration
    {

        public ConsolidationUiConfiguration()
        {
            AllowOverPick = 1;
        }

        public override MenuAction[] GetMenuActions()
        {
            // The first slot holds the enum's default value rather than a named action.
            return new[]
                   {
                       default(MenuAction),
                       MenuAction.ResetLinePickings,
                       MenuAction.ResetOrderPickings,
                       MenuAction.ExitPicking,
                       MenuAction.None
                   };
        }

        public override string GetMenuActionText(MenuAction index)
        {
            // Each text is a short label and a longer description joined by a pipe; any value not
            // listed here returns an empty string.
            switch (index)
            {
                case MenuAction.CompleteLine:
                    return "Hide Line|Hide selected line";
                case MenuAction.ResetLinePickings:
                    return "Reset Line|Reset selected line pickings";
                case MenuAction.ResetOrderPickings:
                    return "Reset All|Reset all pickings";
                case MenuAction.ExitPicking:
                    return "Exit|Terminate current consolidation";
                case MenuAction.None:
                    return "<- Back|Do nothing";
                default:
                    return "";
            }
        }
    }
}
