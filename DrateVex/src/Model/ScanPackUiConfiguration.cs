/*
 * Configures the scan-pack screen. The constructor turns on the prompt before submitting an
 * unfinished order and allows leaving one. It takes batch, expiry, unit-of-measure and
 * carton-validation choices from ProgramSettings, and ValidateCartons decides whether
 * SetCurrentCarton checks cartons. Menu texts speak of scans and packs instead of pickings.
 */
using DrateVex.Config;

namespace DrateVex.Model
{
	public class ScanPackUiConfiguration : BaseUiConfiguration
	{
		public ScanPackUiConfiguration()
			: base()
		{
			PalletsAllowed = false;
			PromptBeforeSubmittingNonCompletedOrder = true;
			AllowToExitNonCompletedOrder = true;

			AllowScanPick = true;

			FilterApplied = true;

			ShowCurrentLocation = false;

			// Batch and expiry come from the Dispatch settings, so packing and dispatch handle
			// them the same way.
			ItemBatchHandledByServer = ProgramSettings.Instance.Dispatch_AutoPickBatch;
			ItemExpiryHandledByServer = ProgramSettings.Instance.Dispatch_AutoPickExpiryDate;

			UseSmallestUoM = ProgramSettings.Instance.Dispatch_UseSmallestUoM;
			ValidateCartons = ProgramSettings.Instance.ScanPack_ValidateCartons;
		}

		/// <summary>
		/// Packing offers no refresh, and no Complete Line entry at the start.
		/// </summary>
		public override MenuAction[] GetMenuActions()
		{
			return new MenuAction[] {
			  MenuAction.ResetLinePickings,
			  MenuAction.ResetOrderPickings,
			  MenuAction.ExitPicking,
			  MenuAction.None
			};
		}

		public override string GetMenuActionText(MenuAction index)
		{
			// The same keys as the base menu texts, reworded for packing; ChangeLocation falls to
			// the default and returns an empty string.
			switch (index)
			{
				case MenuAction.CompleteLine: return "Complete Line|Complete selected line";
				case MenuAction.Completeorder: return "Complete order|Complete all non completed lines";
				case MenuAction.ResetLinePickings: return "Reset Line|Reset selected line scans";
				case MenuAction.ResetOrderPickings: return "Reset Order|Reset order scans";
				case MenuAction.RefreshOrder: return "Refresh|Update order from the server";
				case MenuAction.Submit: return "Submit|Send current order packs";
				case MenuAction.ExitPicking: return "Exit|Terminate current packing";
				case MenuAction.None: return "<- Back|Do nothing";
				default: return "";
			}
		}
	}
}
