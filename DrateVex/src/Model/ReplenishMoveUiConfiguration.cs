/*
 * Sets the defaults for replenish moves: over-picking is not allowed, picking from inventory is
 * allowed, and leaving or submitting an incomplete order is neither allowed nor prompted.
 */
namespace DrateVex.Model
{
    public class ReplenishMoveUiConfiguration : BaseUiConfiguration
    {
        public ReplenishMoveUiConfiguration()
        {
            AllowOverPick = OverPickMode.NotAllowed;
            AllowPickFromInventory = true;
            AllowToExitNonCompletedOrder = false;
            PromptBeforeSubmittingNonCompletedOrder = false;
        }
    }
}
