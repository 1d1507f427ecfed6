using System;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using DrateVex.Config;
using DrateVex.Common;
using DrateVex.Dispatch;

namespace DrateVex.Model
{
    [OpenNETCF.ORM.Entity]
    public class QuickTransferLine : BasePickableLine<TransferPickLine>, IListViewDrawItem
    {

        /////////////////////////////////////////////////////////////////////////
        /// Persistent Fields
        /////////////////////////////////////////////////////////////////////////

        [OpenNETCF.ORM.Field(Length = 15, AllowsNulls = true)]
        public string OrderNumber { get; set; }			// [Optional] Order Number expected to be named 'OrderNumber' in LineOrder.GetName()

        [OpenNETCF.ORM.Field(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }            // [Single] LineCode expected

        ///////////////////////////////////////////////////////////////////////
        //// ListViewItem Generation
        ///////////////////////////////////////////////////////////////////////

        public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
        {
            BaseRenderer<ThreeLinesItemRenderer>.Instance.Draw(GetData(), i, graphics, rectItem, states);
        }

        private string[] GetData()
        {
            var line1 = String.Format("#{0} QoH:{1:0.##}", LineCode, QoH());
            var line2 = GetLineDescription();
            var line3 = String.Format("Picked {0:0.##} | {1}", Math.Round(GetQtyPicked(), 2), GetLineUnit());
            return new string[] { line1, line2, line3};
        }

        #region implemented abstract members of BasePickableLine
        public override string GetLineCode()
        {
            return LineCode;
        }

        public override LineType GetLineType()
        {
            return LineType.Item;
        }

        public override string GetLineDescription()
        {
            return this.GetItemMaster().ItemDescription;
        }

        public override double GetQtyRequired()
        {
            return this.GetQtyPicked() + 1000000;
        }

        #endregion

        protected override IEnumerable<IPick> _loadPicks()
        {
            return (this.GetLineOrder() as QuickTransferHeader).GetItemPicks(this.LineCode);
        }

        /// <summary>
        /// Picks are deliberately kept off the order itself, because they are only temporary.
        /// </summary>
        public override void AddPick(IPick pick)
        {
            // don't add it to the order itself, because Quick Transfer pick lines
            // are just temporary
        }

        public override void IsValidPick(IPick pick)
        {
            try
            {
                double itemQty = this.QoH(); // the UoM is for the pick

                double pickedQty = pick.Qty;
                // The entered quantity is compared as text with QoH rounded to two decimals; on a
                // match it is snapped to the exact QoH. For example, 3.33 matches 3.333.
                if (pickedQty.ToString() == String.Format("{0:0.##}", itemQty))
                {
                    // if user got to here then (s)he tried to pick all QoH so can update the 
                    // Pick to assume all QoH picked.
                    pick.Qty = QoH();
                }

                // The same snapping is applied to the remaining quantity, which is QoH minus what
                // has already been picked.
                if (pick.Qty.ToString() == String.Format("{0:0.##}", itemQty - GetQtyPicked()))
                {
                    // if user got to here then (s)he tried to pick all QoH - QtyPicked so can update the 
                    // Pick to assume all remaining QoH to be picked.
                    pick.Qty = itemQty - GetQtyPicked();
                }

                base.IsValidPick(pick);
            }
            catch (OverPickedException)
            {
            }
        }

        public override IPick CreatePick(IBarcodeInfo bi)
        {
            TransferPickLine t = base.CreatePick(bi) as TransferPickLine;
            t.AssignQty(this, ProgramSettings.Instance.Transfer_Src_DefaultQty);
            t.AssignLocation(this, GetLineOrder().GetCurrentLocation().Encode());

            return t;
        }

        /// <summary>
        /// Inventory is limited to the warehouse and location currently selected on the header.
        /// </summary>
        public override IEnumerable<Inventory> GetInventory()
        {
            QuickTransferHeader header = this.GetLineOrder() as QuickTransferHeader;
            LocationMaster location = header.GetCurrentLocation();

            return GetItemMaster().ItemInventory.Where(
                    t => t.WarehouseCode == location.WarehouseCode && t.LocationCode == location.LocationCode
                );
        }

        /**
         * QoH() of the pick locations, aggregated at Unit of Measure
         */
        private double QoH()
        {
            double itemQty = 0;
            ItemMaster im = this.GetItemMaster();
            // With no location on the last pick, only inventory that PickHelper matches against
            // LastPick is summed. That sum uses raw InventoryQty, with null counting as 0, rather
            // than base units.
            if (LastPick == null || String.IsNullOrEmpty(LastPick.Location))
            {
                itemQty = GetInventory().Where(t => PickHelper.Equals(this.LastPick, t, PickHelper.Compare.IgnoreNone)).Sum(t => (t.InventoryQty ?? 0));
            }
            else
            {
                // With a location on the last pick, inventory at that location is summed in base
                // units and then converted into the line unit.
                itemQty = GetInventory().Where(i => i.LocationCode == LastPick.Location).Sum(t => im.GetBaseQty(t));
            }

            return im.GetUnitQty(GetLineUnit(), itemQty);
        }

        public override string GetSummaryMsg()
        {
            return string.Format("Picked:{0:0.##} QoH:{1:0.##} {2}", GetQtyPicked(), QoH(), GetLineUnit());
        }

    }

}
