/*
 * Represents one item to replenish, with its stock levels and up to two source locations, and
 * plugs it into the pickable-line base with TransferPickLine as the pick type. The required
 * quantity is the shortfall of default-location stock below the alert level, and the line counts
 * as completed once any pick exists. Each pick gets its destination from the header's
 * replenishment location or, failing that, from the item's default issue location. Its quantity is
 * converted to the item's unit when added, and drawing colours the row by Level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.ORM;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Drawing;

namespace DrateVex.Model
{
    [Entity(KeyScheme.None)]
    public class ReplenishLine : BasePickableLine<TransferPickLine>, IListViewDrawItem
    {
        [Field(Length = 50, AllowsNulls = true)]
        public String Item { get; set; }
        [Field(AllowsNulls = true)]
        public Int32 Level { get; set; }
        [Field(AllowsNulls = true)]
        public double? AlertLevel { get; set; }
        [Field(AllowsNulls = true)]
        public double? SOH_Total { get; set; }
        [Field(AllowsNulls = true)]
        public double? SOH_Default { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String Loc1 { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public double? Loc1_Qty { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public DateTime? Loc1_Date { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String Loc2 { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public double? Loc2_Qty { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public DateTime? Loc2_Date { get; set; }
        [Field(Length = 5, AllowsNulls = true)]
        public String LabelRequired { get; set; }

        /// <summary>
        /// Has no Field attribute, so it is not one of the mapped columns and exists only in
        /// memory.
        /// </summary>
        public int LocationSequence { get; set; }

        public override string GetLineCode()
        {
            return Item;
        }

        public override LineType GetLineType()
        {
            return LineType.Item;
        }

        public override string GetLineDescription()
        {
            // Loc1 is always shown, even when empty; Loc2 is added only when it has a value.
            // Loc1_Qty 12.5 with Loc1 "A1" gives "12.5 @ A1 " followed by the date as dd/MM/yy,
            // and null values format as empty text.
            string loc1Info = String.Format("\n{0:0.##} @ {1} {2:dd/MM/yy}\n", Loc1_Qty, Loc1, Loc1_Date);
            string loc2Info = String.IsNullOrEmpty(Loc2) ? "" : String.Format("{0:0.##} @ {1} {2:dd/MM/yy} ", Loc2_Qty, Loc2, Loc2_Date);
            return loc1Info + loc2Info;
        }
        /// <summary>
        /// The result is never below zero: alert 10 with stock 4 gives 6, alert 4 with stock 10
        /// gives 0. Null values count as 0.
        /// </summary>
        public override double GetQtyRequired()
        {
            double alertLevel = this.AlertLevel ?? 0;
            double defaultSOH = this.SOH_Default ?? 0;

            return Math.Max(alertLevel - defaultSOH, 0);
        }
        /// <summary>
        /// The header's replenishment location wins, and only when it is null does the item's
        /// default issue warehouse apply. GetDstLocation follows the same rule, so warehouse and
        /// location come from the same source.
        /// </summary>
        private string GetDstWarehouse()
        {
            var order = GetLineOrder() as ReplenishHeader;
            if (order.ReplenishmentLocation != null)
                return order.ReplenishmentLocation.WarehouseCode;
            return GetItemMaster().DefaultIssueWhouse;
        }
        private string GetDstLocation()
        {
            var order = GetLineOrder() as ReplenishHeader;
            if (order.ReplenishmentLocation != null)
                return order.ReplenishmentLocation.LocationCode;
            return GetItemMaster().DefaultIssueLocation;
        }

        public override IPick CreatePick(IBarcodeInfo bi)
        {
            // The base builds the pick, which is then given line number 0, a new id and this
            // line's destination.
            var p = base.CreatePick(bi) as TransferPickLine;
            p.LineNumber = 0;
            p.Id = Counter.GenerateId();
            p.DestinationLocation = GetDstLocation();
            p.DestinationWarehouse = GetDstWarehouse();
            return p;
        }

        protected override IEnumerable<IPick> _loadPicks()
        {
            // Selects by item code alone, so it returns every TransferPickLine in the pick store
            // for this item, whichever order created it.
            return GetPickStore().Store.Select<TransferPickLine>("ItemCode", GetLineCode()).Cast<IPick>();
        }

        public override void AddPick(IPick pick)
        {
            TransferPickLine tpl = pick as TransferPickLine;
            // The quantity is recomputed for the item's own unit through GetUnitQty and
            // AdjustNumber, and the unit is then set to match. The stored quantity and unit
            // therefore agree before the base records the pick.
            tpl.Qty = this.GetItemMaster().AdjustNumber(GetItemMaster().GetUnitQty(GetItemMaster().ItemUnit, tpl));
            tpl.ItemUnit = this.GetItemMaster().ItemUnit;
            base.AddPick(pick);
        }

        public override string GetSummaryMsg()
        {
            return String.Format("Picked: {0:0.##}", this.GetQtyPicked());
        }

        public override IEnumerable<Inventory> GetInventory()
        {
            // Excludes the default location and the destination location from the list
            var dstLoc = GetDstLocation();
            // The comparisons use LocationCode only, so a location with the same code in another
            // warehouse is also left out.
            return from n in GetItemMaster().ItemInventory where n.LocationCode != GetItemMaster().DefaultIssueLocation && n.LocationCode != dstLoc select n;
        }
        public override IEnumerable<LocationMaster> GetPickLocations()
        {
            return from n in GetInventory() select n.GetLocation();
        }
        /// <summary>
        /// Any pick completes the line, whatever its quantity: a line needing 6 with one pick of 1
        /// counts as completed.
        /// </summary>
        public override bool IsCompleted()
        {
            if (base.IsCompleted())
                return true;

            return this.GetPicks().Any();
        }

        #region IListViewDrawItem Members

        public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
        {
            var values = GetData(BaseRenderer<ReplenishLineRenderer>.Instance.viewControls);
            BaseRenderer<ReplenishLineRenderer>.Instance.Draw(values, i, graphics, rectItem, states);
        }
        /// <summary>
        /// Returns seven strings in the renderer's order; the two Loc2 entries stay null when Loc2
        /// is empty.
        /// </summary>
        private string[] GetData(ControlInfo[] controls)
        {
            var item = GetItemMaster();

            string Info = String.Format("#{0} | {1} | Lbl:{2}", Item, item.ItemUnit, LabelRequired);
            string Description = item.ItemDescription;
            // The picked quantity always shows two decimals, while the two levels show up to two.
            string Info3 = String.Format("{0:0.00} D/L:{1:0.##} A/L:{2:0.##}", GetQtyPicked(), SOH_Default, AlertLevel);
            string LocationInfo1 = String.Format("{0:0.##} @ {1}", Loc1_Qty, Loc1);
            string DateInfo1 = String.Format("{0:dd/MM/yy}", Loc1_Date);
            string LocationInfo2 = null;
            string DateInfo2 = null;
            if (!String.IsNullOrEmpty(Loc2))
            {
                // The Loc2 quantity shows at most one decimal place, while Loc1 shows up to two.
                LocationInfo2 = String.Format("{0:0.#} @ {1}", Loc2_Qty, Loc2);
                DateInfo2 = String.Format("{0:dd/MM/yy}", Loc2_Date);
            }

            Color c = Color.LightSkyBlue;
            // Level 1 gives Tomato, 2 gives Orange and 3 gives Yellow; any other value keeps
            // LightSkyBlue.
            switch (Level)
            {
                case 1:
                    c = Color.Tomato;
                    break;
                case 2:
                    c = Color.Orange;
                    break;
                case 3:
                    c = Color.Yellow;
                    break;
                default:
                    break;
            }
            // The controls belong to the renderer instance, so the colour is set afresh for each
            // item before it is drawn, and only the first three controls take it.
            controls[0].Back = c;
            controls[1].Back = c;
            controls[2].Back = c;

            string[] values = new string[] { Info, Description, Info3,  
            LocationInfo1, DateInfo1, LocationInfo2, DateInfo2 };

            return values;
        }

        #endregion

    }
}
