/*
 * Stock adjustment screen options, left at the base configuration's defaults.
 */
namespace DrateVex.Model
{
    public class StockAdjustUiConfiguration : BaseUiConfiguration
    {
        #region Constructors (1)

        public StockAdjustUiConfiguration()
            : base()
        {
        }

        #endregion Constructors
    }
}
