/*
 * Sets the stocktake screen's options from program settings and supplies its menu actions with
 * their texts.
 */
namespace DrateVex.Model
{
	using DrateVex.Config;

	public class StocktakeUiConfiguration : BaseUiConfiguration
	{
		public StocktakeUiConfiguration()
		{
			// This value is overwritten further down by the auto-pick setting, which decides the
			// final value.
			AllowScanPick = true;
			AllowPickFromInventory = false;
			AllowToExitNonCompletedOrder = true;

			// The current location is shown only when the stocktake location setting isn't the
			// default location.
			ShowCurrentLocation = !LocationHelper.IsDefaultLocation(ProgramSettings.Instance.Stocktake_Location);
			ShowFilterButton = false;
			ShowTickButton = false;
			ShowSubmitButton = false;

			UseSmallestUoM = ProgramSettings.Instance.Stocktake_UseSmallestUoM;
			AllowScanPick = ProgramSettings.Instance.Stocktake_UseAutoPickForNonserialisedItems;
		}

		public override MenuAction[] GetMenuActions()
		{
			return new[] {
             MenuAction.ResetLinePickings, MenuAction.ResetOrderPickings, MenuAction.ChangeLocation,
             MenuAction.Submit, MenuAction.ExitPicking,
             MenuAction.None
						 };
		}

		public override string GetMenuActionText(MenuAction index)
		{
			switch (index)
			{
				case MenuAction.ResetLinePickings:
					// Each text has the form "title|description".
					return "Reset Item Counts|Reset all counts for selected item";
				case MenuAction.ResetOrderPickings:
					return "Reset All Counts|Reset all counts";
				case MenuAction.Submit:
					return "Submit|Send current counts";
				case MenuAction.ExitPicking:
					return "Exit|Terminate current counting";
			}

			// ChangeLocation and any other actions not listed here take the base class text.
			return base.GetMenuActionText(index);
		}
	}
}
