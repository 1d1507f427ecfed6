/*
 * Supplies the consolidation picking screen's settings: it starts with AllowOverPick set to Prompt
 * and offers a menu of hide line, line reset, order reset, exit and back, each with a label and a
 * description.
 */
namespace DrateVex.Model
{
    public class ConsolidationUiConfiguration
    : BaseUiConfiguration
    {

        public ConsolidationUiConfiguration()
        {
            AllowOverPick = OverPickMode.Prompt;
        }

        public override MenuAction[] GetMenuActions()
        {
            return new[]
                   {
                       MenuAction.CompleteLine,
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
