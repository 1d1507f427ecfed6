/*
 * Sets up the sales delivery screen: scan picking is on, the filter starts applied, and submitting
 * an unfinished order prompts first, though exiting it is allowed. Batch and expiry handling,
 * smallest unit of measure, location display, carton checks and inventory updates come from the
 * dispatch settings, and pallets are off.
 */
using DrateVex;

namespace DrateVex.Model
{
    public class SalesDeliveryUiConfiguration : BaseUiConfiguration
    {
        #region Constructors (1)

        public SalesDeliveryUiConfiguration()
            : base()
        {
            PalletsAllowed = false;
            PromptBeforeSubmittingNonCompletedOrder = true;
            AllowToExitNonCompletedOrder = true;
            AllowScanPick = true;
            FilterApplied = true;
            ItemBatchHandledByServer = DrateVex.Config.ProgramSettings.Instance.Dispatch_AutoPickBatch;
            ItemExpiryHandledByServer = DrateVex.Config.ProgramSettings.Instance.Dispatch_AutoPickExpiryDate;
            UseSmallestUoM = DrateVex.Config.ProgramSettings.Instance.Dispatch_UseSmallestUoM;
            ShowCurrentLocation = LocationHelper.IsOrderLocation(DrateVex.Config.ProgramSettings.Instance.Dispatch_Location);
            ValidateCartons = DrateVex.Config.ProgramSettings.Instance.Dispatch_ValidateCartons;
            AllowToUpdateInventory = DrateVex.Config.ProgramSettings.Instance.Dispatch_UpdateInventory;
        }

        #endregion Constructors
    }
}
