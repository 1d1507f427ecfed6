/*
 * Configures the UI for the replenish delivery flow. Picking may come from inventory and ignore
 * location, scan-picking and over-picking are off, and only the menu button is shown.
 */
using DrateVex.Config;

namespace DrateVex.Model
{
    /// <summary>
    /// 为补货配送流程提供配置
    /// </summary>
    public class RepelenishDeliverUIConfig : BaseUiConfiguration
    {
        public RepelenishDeliverUIConfig()
        {
            ShowCurrentLocation = false;
            AllowScanPick = false;
            AllowOverPick = OverPickMode.NotAllowed;
            AllowPickFromInventory = true;
            ItemIgnoreLocation = true;
            AllowToExitNonCompletedOrder = true;
            AllowToManuallyActiveItem = true;
            ShowFilterButton = false;
            ShowMenuButton = true;
            ShowSubmitButton = false;
            ShowTickButton = false;
            ItemBatchHandledByServer = false;//根据ＤＢ配置情况重新计算
            ItemExpiryHandledByServer = false;//根据ＤＢ配置情况重新计算
            ExitOnAllEmptyList = true;
        }

        public override MenuAction[] GetMenuActions()
        {
            // Only Exit and Back are offered, although texts exist for the reset and submit
            // actions too.
            return new MenuAction[] { MenuAction.ExitPicking, MenuAction.None };
        }

        public override string GetMenuActionText(MenuAction index)
        {
            // Each text is a title and a description separated by '|'; actions not listed fall
            // back to the base class.
            switch (index)
            {
                case MenuAction.ResetLinePickings:
                    return "Reset Item|Restart delivery for the selected item.";
                case MenuAction.ResetOrderPickings:
                    return "Reset All Items|Restart delivery for all items.";
                case MenuAction.Submit:
                    return "Done|I've delivered all items.";
                case MenuAction.ExitPicking:
                    return "Exit|Exit delivery.";
                case MenuAction.None:
                    return "<- Back|Do nothing";
                default:
                    return base.GetMenuActionText(index);
            }
        }
    }
}
