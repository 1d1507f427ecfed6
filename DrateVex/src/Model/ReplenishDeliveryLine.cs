/*
 * Presents one replenishment line built from a set of inventory rows for one item and place, and
 * turns the operator's pick into a single transfer to the item's default issue location.
 * CreatePick prefills the transfer from the first inventory row and the item master, IsValidPick
 * snaps rounded quantities back to exact ones, and AddPick stores the pick under a fixed order
 * number, asks the header to confirm the location, sends the pickings, reinitialises the order and
 * completes the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DrateVex.Model
{
    public class ReplenishDeliveryLine : BasePickableLine<TransferPickLine>, IListViewDrawItem
    {
        private Inventory[] _inventory = new Inventory[0]; 

        public ReplenishDeliveryLine(Inventory[] inventory)
        {
            _inventory = inventory;
        }

        public override string  GetLineCode()
        {
            // Code, unit and pick location all come from the first row, so the array must not be
            // empty; First throws on an empty sequence.
            return _inventory.First().ItemCode;
        }

        public override string GetLineUnit()
        {
            return _inventory.First().InventoryUnit;
        }

        public override LineType GetLineType()
        {
            return LineType.Item;
        }

        public override string GetLineDescription()
        {
            return "";
        }

        public override double GetQtyRequired()
        {
            // Every row needs a quantity; Value throws on a null InventoryQty.
            return _inventory.Sum(t => t.InventoryQty.Value);
        }

        public override IEnumerable<Inventory> GetInventory()
        {
            return _inventory;
        }

        protected override IEnumerable<IPick> _loadPicks()
        {
            return new IPick[0];
        }

        public override IPick CreatePick(IBarcodeInfo bi)
        {
            TransferPickLine line = base.CreatePick(bi) as TransferPickLine;
            line.Location = _inventory.First().LocationCode;
            line.Warehouse = _inventory.First().WarehouseCode;
            line.DestinationLocation = this.GetItemMaster().DefaultIssueLocation;
            line.DestinationWarehouse = this.GetItemMaster().DefaultIssueWhouse;
            line.Id = Counter.GenerateId();
            
            // One distinct expiry date across all rows, e.g. two rows sharing the same date,
            // prefills that date and the full required quantity; mixed dates leave the quantity at
            // 0 for the operator to enter.
            var expiryDates = this.GetInventory().Select(t => t.ExpiryDate).Distinct().ToArray();
            if (expiryDates.Any() && expiryDates.Count() == 1)
            {
                line.ExpiryDate = expiryDates.First();
                line.Qty = GetQtyRequired();
            }
            else
                line.Qty = 0;

            return line;
        }

        public override string GetSummaryMsg()
        {
            return string.Format("Deliver {0:0.##} to {1}", this.GetQtyRequired() ,this.GetItemMaster().DefaultIssueLocation);
        }

        public override IEnumerable<LocationMaster> GetPickLocations()
        {
            var inv = _inventory.First();
            return LocationHelper.Locations.Where(l => l.WarehouseCode == inv.WarehouseCode && l.LocationCode == inv.LocationCode);
        }

        public override void IsValidPick(IPick pick)
        {
            double qtyEntered, qtyReq, qtyPick;
            qtyEntered = pick.Qty;
            qtyReq = GetQtyRequired();
            qtyPick = GetQtyPicked();
            // Both sides use the current culture, so with 3.3333 required a typed 3.33 matches
            // "3.33" and becomes exactly 3.3333, leaving no fractional remainder.
            if (qtyEntered.ToString() == string.Format("{0:0.##}", qtyReq))
                pick.Qty = qtyReq;

            // The same snapping against the remaining quantity, required minus already picked.
            if (pick.Qty.ToString() == string.Format("{0:0.##}", (qtyReq - qtyPick)))
                pick.Qty = (qtyReq - qtyPick);

            base.IsValidPick(pick);
        }

        public override void AddPick(IPick pick)
        {
            if (pick.Qty <= 0)
                throw new Exception("Unable to deliver zero or negative qty");

            pick.Id = Counter.GenerateId();
            SendTransaction(pick);
        }

        private void SendTransaction(IPick pick)
        {
            // delete all TransferPickLines saved
            foreach (var p in this.GetPickStore().Store.Select<TransferPickLine>("OrderNumber", "REPLENISH-DELIVER").ToArray())
                this.GetPickStore().Store.Delete(p);

            // The pick must be a TransferPickLine, as CreatePick produces.
            var line = pick as TransferPickLine;
            // change orderNumber
            line.OrderNumber = "REPLENISH-DELIVER";
            line.Id = Counter.GenerateId();

            // save it
            this.GetPickStore().Store.Insert(line);


            ReplenishDeliveryHeader order = GetLineOrder() as ReplenishDeliveryHeader;

            // The line is already stored when the location prompt runs; declining raises
            // CancelException before anything is sent.
            if (!order.ConfirmLocation(this.GetItemMaster().DefaultIssueLocation))
                throw new CancelException();

            // send the real transaction
            order.SendPickings();

            // then refresh
            order.Initialise();

            this.Complete();
        }

                #region IListViewDrawItem Members

        public void OnCustomDrawItem(ListViewItem i, System.Drawing.Graphics graphics, System.Drawing.RectangleF rectItem, System.Windows.Forms.CustomListView.ListViewItemStates states)
        {
            BaseRenderer<ReplenishDeliveryLineRenderer>.Instance.Draw(this.GetData(), i, graphics, rectItem, states);
        }

        private string[] GetData()
        {
            string row1 = string.Format("#{0} ", this.GetLineCode());
            // Placeholders reorder the arguments: quantity 5, unit EA and location A01 give "Move
            // 5 EA to A01".
            string row2 = string.Format("Move {1:0.##} {2} to {0}", this.GetItemMaster().DefaultIssueLocation, this.GetQtyRequired(), this.GetLineUnit());

            return new string[] { row1, row2 };
        }
        #endregion

    }
}
