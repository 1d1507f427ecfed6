/*
 * Sets up the picking screen for jobs. Pallets are off, and an unfinished order can be left or
 * submitted without a prompt. Scan picking, server-side batch and expiry handling, smallest unit
 * of measure, carton checks, inventory updates and over-picking are copied from the job settings
 * once, when the object is built.
 */
using DrateVex;

namespace DrateVex.Model
{
    public class JobsUiConfiguration : BaseUiConfiguration
    {
        #region Constructors (1)

        public JobsUiConfiguration()
            : base()
        {
            PalletsAllowed = false;
            PromptBeforeSubmittingNonCompletedOrder = false;
            AllowToExitNonCompletedOrder = true;
            AllowScanPick = DrateVex.Config.ProgramSettings.Instance.Jobs_UseAutoPickForNonserialisedItems;
            FilterApplied = false;
            ItemBatchHandledByServer = DrateVex.Config.ProgramSettings.Instance.Jobs_AutoPickBatch;
            ItemExpiryHandledByServer = DrateVex.Config.ProgramSettings.Instance.Jobs_AutoPickExpiryDate;
            UseSmallestUoM = DrateVex.Config.ProgramSettings.Instance.Jobs_UseSmallestUoM;
            // The current location is shown only when the configured job location counts as an
            // order location.
            ShowCurrentLocation = LocationHelper.IsOrderLocation(DrateVex.Config.ProgramSettings.Instance.Jobs_Location);
            ValidateCartons = DrateVex.Config.ProgramSettings.Instance.Jobs_ValidateCartons;
            AllowToUpdateInventory = DrateVex.Config.ProgramSettings.Instance.Jobs_UpdateInventory;
            AllowOverPick = DrateVex.Config.ProgramSettings.Instance.Jobs_OverPickMode;
        }

        #endregion Constructors
    }
}
