using System.Collections.Generic;

namespace DrateVex.Model
{
    /// <summary>
    /// The single line of a stock adjustment: the item being adjusted. Its pick is stored by
    /// StockAdjustHelper, so the line keeps none of its own.
    /// </summary>
    public class StockAdjustLine : BasePickableLine<StockAdjust.StockAdjustPick>
    {
        public string ItemCode { get; set; }

        public override string GetLineCode()
        {
            return ItemCode;
        }

        public override LineType GetLineType()
        {
            return LineType.Item;
        }

        public override string GetLineDescription()
        {
            return GetItemMaster().ItemDescription;
        }

        public override double GetQtyRequired()
        {
            // An adjustment has no required quantity, so over-pick checks never trigger.
            return 9999999999.0;
        }

        /// <summary>
        /// An adjustment is not a pick from stock: a reduction is checked as a pick, against the
        /// stock at its location, but an addition is not limited by that stock; it takes the
        /// item's own checks (batch, expiry, serial and the rest) and a quantity.
        /// </summary>
        public override void IsValidPick(IPick pick)
        {
            if (pick.Qty < 0)
            {
                base.IsValidPick(pick);
                return;
            }
            var im = GetItemMaster();
            im.ValidatePick(pick, ItemMaster.ValidationOption.None);
            if (im.AdjustNumber(pick.Qty) == 0)
                throw new NeedMoreDataException() { NeededFields = { "Quantity" } };
        }

        /// <summary>
        /// Stock can be added where the item has none, so every known location is offered.
        /// </summary>
        public override IEnumerable<LocationMaster> GetPickLocations()
        {
            return LocationHelper.Locations;
        }

        /// <summary>
        /// StockAdjustHelper stores the pick itself once the user confirms, so a negative
        /// quantity is an adjustment down, not a removal of earlier picks.
        /// </summary>
        public override void AddPick(IPick pick)
        {
        }

        protected override IEnumerable<IPick> _loadPicks()
        {
            return new IPick[] { };
        }
    }
}
