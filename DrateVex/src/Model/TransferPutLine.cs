/*
 * One put-away line mirroring a picked transfer line, which supplies its code and description. Its
 * required quantity is what was picked on that transfer line. Picks and inventory are fetched
 * through the owning TransferPutHeader, with the line code used as the item code to match. New
 * picks take the configured transfer destination defaults, and validation rejects a destination
 * equal to the transfer's current location. The line also builds the three text rows drawn for it
 * in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Config;
using OpenNETCF.ORM;
using System.Windows.Forms;
using System.Drawing;

namespace DrateVex.Model
{
    [Entity]
    public class TransferPutLine : BasePickableLine<TransferPickLine>, IListViewDrawItem
    {
        [Field(Length = 15, AllowsNulls = true)]
        public string OrderNumber { get; set; }

        /// <summary>
        /// GetLineCode reads the transfer line, not this property.
        /// </summary>
        [Field(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }



        /// <summary>
        /// Set once by the constructor; code, description, required quantity and item master all
        /// come from it.
        /// </summary>
        private readonly TransferLine _pickline;

        public override string GetLineCode()
        {
            return this._pickline.LineCode;
        }

        public override LineType GetLineType()
        {
            return LineType.Item;
        }

        public override string GetLineDescription()
        {
            return this._pickline.GetLineDescription();
        }

        /// <summary>
        /// For example, a transfer line ordering 10 with 6 picked gives 6 to put away.
        /// </summary>
        public override double GetQtyRequired()
        {
            return this._pickline.GetQtyPicked();
        }

        public override IEnumerable<Inventory> GetInventory()
        {
            // The owning order must be a TransferPutHeader, because it is reached with an "as"
            // cast and then dereferenced.
            return (GetLineOrder() as TransferPutHeader).GetItemInventory(this.GetLineCode());
        }

        public TransferPutLine(TransferLine transferLine) : base()
        {
            this._pickline = transferLine;
            // transferLine must be non-null, and its item master becomes this line's item master.
            this.SetItemMaster(transferLine.GetItemMaster());
        }

        protected override IEnumerable<IPick> _loadPicks()
        {
            return (GetLineOrder() as TransferPutHeader).GetItemPicks(this.GetLineCode());
        }

        public override IPick CreatePick(IBarcodeInfo bi)
        {
            BasePick pick = base.CreatePick(bi) as BasePick;

            // Quantity and location defaults come from the transfer destination settings.
            pick.AssignQty(this, ProgramSettings.Instance.Transfer_Dst_DefaultQty);

            pick.AssignLocation(this, ProgramSettings.Instance.Transfer_Dst_Location);

            return pick;
        }

        public override string GetSummaryMsg()
        {
            return string.Format("Put away: {0:0.##} out of {1:0.##} {2}", this.GetQtyPicked(), this.GetQtyRequired(), this.GetLineUnit());
        }

        public override IEnumerable<LocationMaster> GetPickLocations()
        {
            var header = GetLineOrder() as TransferPutHeader;

            LocationMaster currentLocation = header.PickHeader.GetCurrentLocation();

            // Every known location except the transfer's current location (same warehouse and
            // location code) is offered as a destination.
            return LocationHelper.Locations.Where(l => !(l.WarehouseCode == currentLocation.WarehouseCode && l.LocationCode == currentLocation.LocationCode));
        }

        public override void IsValidPick(IPick pick)
        {
            double qty = pick.Qty;

            // Quantities typed to two decimals are snapped to the exact value. For example, with
            // 3.333333 required, a pick of 3.33 formats to "3.33", which matches, so the pick
            // becomes 3.333333. The next check does the same against the outstanding quantity,
            // using the possibly updated value.
            if (qty.ToString() == string.Format("{0:0.##}", this.GetQtyRequired()))
            {
                pick.Qty = this.GetQtyRequired();
            }

            if (pick.Qty.ToString() == string.Format("{0:0.##}", (this.GetQtyRequired() - this.GetQtyPicked())))
            {
                pick.Qty = this.GetQtyRequired() - this.GetQtyPicked();
            }

            var header = GetLineOrder() as TransferPutHeader;

            LocationMaster currentLocation = header.PickHeader.GetCurrentLocation();

            // Source and destination are checked before the base validation runs.
            if (currentLocation.WarehouseCode == pick.Warehouse && currentLocation.LocationCode == pick.Location)
            {
                throw new Exception("Source and destination location can't be the same.");
            }

            base.IsValidPick(pick);
        }

        public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
        {
            BaseRenderer<TransferItemRenderer>.Instance.Draw(this.GetData(), i, graphics, rectItem, states);
        }

        string[] GetData()
        {
            // The rows are the line code with quantity on hand, the description, and "outstanding
            // | picked/required | unit". For example, 6 required with 2 picked shows "4 | 2/6".
            string status = string.Format("#{0} QoH: ({1:0.##})", this.GetLineCode(), GetQtyOnHand());

            string qty = string.Format("{0:0.##} | {1:0.##}/{2:0.##} | {3}",
                                        this.GetQtyRequired() - this.GetQtyPicked(), this.GetQtyPicked(), this.GetQtyRequired(), this.GetLineUnit());

            return new string[] {status, GetLineDescription(), qty};
        }
    }
}
