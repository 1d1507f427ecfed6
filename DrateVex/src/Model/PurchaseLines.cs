/*
 * PurchaseLines is a purchase order line stored through the ORM and handled as a pickable line for
 * receiving, built on BasePickableLine with ReceivalPickLines as its pick type. The overrides give
 * the base class the line's code, description and quantity required. CreatePick fills a new
 * receival pick from the line and ProgramSettings. _loadPicks reads saved picks back by order and
 * line number, and AddPick converts a pick's quantity into the line unit before passing it on. The
 * line also draws itself as three text rows in a custom list view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.ORM;
using static System.Windows.Forms.CustomListView;
using System.Drawing;
using DrateVex.Config;

namespace DrateVex.Model {
    [Entity]    
    public class PurchaseLines : BasePickableLine<ReceivalPickLines>, System.Windows.Forms.IListViewDrawItem {
        [Field(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.First)]
        public string OrderNumber { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string LineStatus { get; set; }
        [Field(AllowsNulls = true)]
        public int? LineNumber { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string CodeType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public string LineDescription { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string LineUnit { get; set; }
        [Field(AllowsNulls = true)]
        public double? OrderQty { get; set; }
        [Field(AllowsNulls = false)]
        public double OrderUnitPrice { get; set; }
        [Field(AllowsNulls = false)]
        public double OrderUnitTax { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string SupplierCode { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public string SupplierDescription { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string PurchaseUnit { get; set; }

        [Field(AllowsNulls = true)]
        public DateTime? RequiredDate { get; set; }

        [Field(AllowsNulls = true)]
        public double? RemainingQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? TotalReceiptQty { get; set; }

        [Field(AllowsNulls = true)]
        public double? HeaderSysUniqueId { get; set; }


        public override string GetLineCode() {
            return this.LineCode;
        }
        public override LineType GetLineType() {
            return LineType.Item;
        }
        public override string GetLineDescription() {
            return this.LineDescription;
        }
        /// <summary>
        /// The quantity still to receive, with a null RemainingQty counted as 0.
        /// </summary>
        public override double GetQtyRequired() {
            return RemainingQty ?? 0;
        }

        public override IPick CreatePick(IBarcodeInfo bi) {
            // Relies on the base class creating a ReceivalPickLines for this line type.
            ReceivalPickLines p = base.CreatePick(bi) as ReceivalPickLines;
            // A null LineNumber becomes 0, the same fallback _loadPicks filters on, so the pick
            // can be found again.
            p.LineNumber = LineNumber??0;
            // Takes the configured default qty; <ALL> is the quantity still to receive, with null
            // counting as 0.
            p.AssignQty(this, ProgramSettings.Instance.Receive_DefaultQty, RemainingQty ?? 0);
            // A location chosen at the prompt is the order's current location, as with <ORDER>.
            var loc = ProgramSettings.Instance.Receiving_Location;
            p.AssignLocation(this, LocationHelper.IsPromptLocation(loc) ? "<ORDER>" : loc);
            return p;
        }

        /// <summary>
        /// Reads the pick store's ReceivalPickLines rows that match both this order number and line
        /// number; a line with a null LineNumber matches picks saved with 0.
        /// </summary>
        protected override IEnumerable<IPick> _loadPicks() {
            var s = GetPickStore().Store;
            return s.Select<ReceivalPickLines>(new FilterCondition[] {
                new FilterCondition("LineNumber", LineNumber??0, FilterCondition.FilterOperator.Equals),
                new FilterCondition("OrderNumber", OrderNumber, FilterCondition.FilterOperator.Equals) }, false).Cast<IPick>();
        }

        public override void AddPick(IPick pick) {
            ReceivalPickLines p = pick as ReceivalPickLines;
            // The quantity is converted to LineUnit via the item master and then adjusted.
            // ItemUnit is overwritten only afterwards, so the conversion is given the pick before
            // its unit is changed.
            p.Qty = GetItemMaster().AdjustNumber( GetItemMaster().GetUnitQty(this.LineUnit, p));
            p.ItemUnit = LineUnit;
            base.AddPick(pick);
        }
        public override string GetSummaryMsg() {
            // Quantity on hand includes what is picked. With 4 picked, 10 required, 20 on hand and
            // unit EA, this reads "4/10 QoH:24 EA".
            if (GetLineType() == LineType.Item)
                return string.Format("{0:0.##}/{1:0.##} QoH:{2:0.##} {3}", GetQtyPicked(), GetQtyRequired(), GetQtyOnHand() + GetQtyPicked(), GetLineUnit());
            else
                return string.Format("{0:0.##} {1}", GetQtyPicked(), GetLineUnit());
        }
        #region IListViewDrawItem Members

        public void OnCustomDrawItem(System.Windows.Forms.ListViewItem i,
System.Drawing.Graphics graphics, RectangleF rectItem, ListViewItemStates states) {
            BaseRenderer<ThreeLinesItemRenderer>.Instance.Draw(GetData(),
                i, graphics, rectItem, states);
        }
        string[] GetData() {
            // A null LineNumber prints as empty text, since ToString on an empty nullable gives
            // "".
            string line1 = string.Format("#{0} | {1} ({2:0.00})", LineCode, LineNumber.ToString(), GetQtyOnHand());
            string line2 = LineDescription;
            // The outstanding count is rounded to a whole number and the others to two places.
            // With 10 required and 3.456 picked this gives "7 | 3.46/10 | EA". Math.Round rounds
            // halves to even, so 6.5 outstanding shows 6.
            string line3 = string.Format("{0} | {1}/{2} | {3}",
                Math.Round(GetQtyRequired() - GetQtyPicked(), 0),
                Math.Round(GetQtyPicked(),2),
                Math.Round(GetQtyRequired(),2), GetLineUnit());
            return new string[] { line1, line2, line3 };
        }


        #endregion

    }
}
