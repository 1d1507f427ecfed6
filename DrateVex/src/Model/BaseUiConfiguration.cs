/*
 * Holds the public flags that a picking screen reads to decide which buttons, checks and options
 * it offers, each with a default. Subclasses change the flags in their constructors and override
 * the two menu methods to change the menu and its wording.
 */
namespace DrateVex.Model
{
	public class BaseUiConfiguration : IMenuActions
	{
		public bool ShowSubmitButton = true;
		public bool ShowFilterButton = true;
		public bool ShowTickButton = true;
		public bool ShowMenuButton = true;

		public bool ShowCurrentLocation = false;
		public bool PalletsAllowed = false;
		
		public bool AllowPickFromInventory = true;
		public bool AllowScanPick = true;

		public bool PromptBeforeSubmittingNonCompletedOrder = false;
		public bool AllowToExitNonCompletedOrder = false;

		public bool FilterApplied = true;

		public bool DoBarcodeValidation = false;

		public bool ItemExpiryHandledByServer = false;
		public bool ItemBatchHandledByServer = false;
		public bool ItemIgnoreLocation = false;

		public bool UseSmallestUoM = false;

		public bool ValidateCartons = false;

		public bool AllowToManuallyActiveItem = true;

		public bool AllowToUpdateInventory = false;

		public bool AllowToChangeLocation = true;

		/// <summary>
		/// Holds an OverPickMode constant rather than an enum value; the default is NotAllowed.
		/// </summary>
		public int AllowOverPick = OverPickMode.NotAllowed;

		public bool UseLargeItemInfo = false;

		public bool ExitOnAllEmptyList = false;

		public virtual string GetFilterText()
		{
			// Returns the label for the opposite view: while the filter is on, the button offers
			// "Show All".
			if (FilterApplied)
			{
				return "Show All";
			}
			else
			{
				return "To Pick";
			}
		}

		/// <summary>
		/// Complete Line comes first, then the resets, refresh, exit and back.
		/// </summary>
		public virtual MenuAction[] GetMenuActions()
		{
			// Submit, Completeorder and ChangeLocation have text below but are not in this default
			// menu.
			return new MenuAction[] {
			  MenuAction.CompleteLine,
			  MenuAction.ResetLinePickings,
			  MenuAction.ResetOrderPickings,
			  MenuAction.RefreshOrder,
			  MenuAction.ExitPicking,
			  MenuAction.None
			};
		}

		public virtual string GetMenuActionText(MenuAction index)
		{
			// Each text is "label|description", split at the pipe; actions with no case return an
			// empty string.
			switch (index)
			{
				case MenuAction.CompleteLine: return "Complete Line|Complete selected line";
				case MenuAction.Completeorder: return "Complete order|Complete all non completed lines";
				case MenuAction.ResetLinePickings: return "Reset Line|Reset selected line pickings";
				case MenuAction.ResetOrderPickings: return "Reset Order|Reset order pickings";
				case MenuAction.RefreshOrder: return "Refresh|Update order from the server";
				case MenuAction.Submit: return "Submit|Send current picking";
				case MenuAction.ExitPicking: return "Exit|Terminate current picking";
				case MenuAction.None: return "<- Back|Do nothing";
				case MenuAction.ChangeLocation: return "Change Location|Change current location";
				default: return "";
			}
		}
	}
}
