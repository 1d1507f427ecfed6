/*
 * Stores one stocktake count as a history row, built from a pick, that can be compared by item
 * attributes and place and drawn as five text rows. The constructor copies the pick's item,
 * warehouse, location, unit, quantity and attributes; IsTheSame decides whether two rows describe
 * the same stock; GetData and _GetAttributes produce the strings that the history renderer lays
 * out.
 */
using System;
using System.Windows.Forms;
using OpenNETCF.ORM;

using Xml = System.Xml.Serialization;

namespace DrateVex.Model
{
    /// <summary>
    /// Stocktake Pick History
    /// </summary>
    [Entity(OpenNETCF.ORM.KeyScheme.Identity)]
    public class StocktakePickHistory : StocktakeLine , IListViewDrawItem
    {
        /// <summary>
        /// Unique ID For StocktakePickHistory
        /// </summary>
        [Field(AllowsNulls = false, IsPrimaryKey = true, RequireUniqueValue = true)]
        public int Id {
            get;
            set;
        }


        /// <summary>
        /// Lines updated time
        /// </summary>
        [Field(AllowsNulls = false)]
        public DateTime Updated {
            get;
            set;
        }

        /// <summary>
        /// Total Qty Picked, If OnlyOnceChecked = "N", then this will save a total count
        /// </summary>
        [Field(AllowsNulls = false)]
        public double QtyPicked {
            get;
            set;
        }

        public StocktakePickHistory()
        {

        }

        public StocktakePickHistory(IPick pick)
        {
            Id = Counter.HistoryCounterGenerateId();
            Updated = pick.PickDate;
            base.ItemCode = pick.ItemCode;
            base.WarehouseCode = pick.Warehouse;
            base.LocationCode = pick.Location;
            base.CountUnit = pick.ItemUnit;
            // SystemQty is fixed at 0, and both CountQty and QtyPicked start as the picked
            // quantity.
            base.SystemQty = 0d;
            base.CountQty = pick.Qty;
            base.SerialNo = pick.SerialNo;
            base.ExpiryDate = pick.ExpiryDate;
            base.BatchNo = pick.BatchNo;
            base.RevisionNo = pick.RevisionNo;
            base.ItemGrade = pick.ItemGrade;
            base.ItemColour = pick.ItemColour;
            base.ItemSize = pick.ItemSize;
            QtyPicked = pick.Qty;
        }
        
        /// <summary>
        /// Rows match when item, unit, colour, grade, size, batch, expiry, location, warehouse and
        /// revision agree; serial number, quantities and Updated are not compared, so two counts of
        /// one item at one place match even with different serials.
        /// </summary>
        internal static bool IsTheSame(StocktakePickHistory m, StocktakePickHistory n)
        {
            if (m.ItemCode != n.ItemCode) return false;
            if (m.CountUnit != n.CountUnit) return false;
            if (m.ItemColour != n.ItemColour) return false;
            if (m.ItemGrade != n.ItemGrade) return false;
            if (m.ItemSize != n.ItemSize) return false;
            if (m.BatchNo != n.BatchNo) return false;
            // Nullable comparison: two missing expiry dates match, and a missing date never
            // matches a set one.
            if (m.ExpiryDate != n.ExpiryDate) return false;
            if (m.LocationCode != n.LocationCode) return false;
            if (m.WarehouseCode != n.WarehouseCode) return false;
            if (m.RevisionNo != n.RevisionNo) return false;
            return true;
        }

#region IListViewDrawItem Members

        public void OnCustomDrawItem(ListViewItem i, System.Drawing.Graphics graphics, System.Drawing.RectangleF rectItem, System.Windows.Forms.CustomListView.ListViewItemStates states)
        {
            BaseRenderer<StocktakePickHistoryItemRenderer>.Instance.Draw(this.GetData(), i, graphics, rectItem, states);
        }

        /// <summary>
        /// Pick the data and return it as a string array
        /// </summary>
        /// <returns>String Array containing data</returns>
        private string[] GetData()
        {
            ItemMaster link = GetItemMaster();
            double qty;
            // Only an exact StocktakePickHistory shows its stored QtyPicked; a derived type falls
            // back to GetQtyPicked.
            if (this.GetType() == typeof(StocktakePickHistory))
                qty = this.QtyPicked;
            else
                qty = this.GetQtyPicked();

            // E.g. item A1 with QtyPicked 3.456, CountQty 2 and unit EA gives "#A1 | Tot:3.46" and
            // "2 EA".
            string row1 = string.Format("#{0} | Tot:{1:0.##}", this.ItemCode, qty);
            string row2 = string.Format("{0:0.##} {1}", this.CountQty, this.CountUnit);
            string row3 = string.Format("Loc: {0}:{1}", this.WarehouseCode, this.LocationCode);
            string row4 = _GetAttributes();
            string row5 = this.GetLineDescription();

            return new String[] { row1, row2, row3, row4, row5 };
        }

        private string _GetAttributes()
        {
            // A serial number hides every other attribute; otherwise each set attribute adds a
            // tagged part with a trailing space, e.g. batch B7 and colour Red give "Bt: B7 Cl: Red
            // ", and none gives an empty string.
            if (!string.IsNullOrEmpty(this.SerialNo))
                return "SN: " + this.SerialNo;
            string str = string.Empty;
            if (this.ExpiryDate != null) str += "Exp: " + this.ExpiryDate.Value.ToString("dd.MM.yy") + " ";
            if (!string.IsNullOrEmpty(this.BatchNo)) str += "Bt: " + this.BatchNo + " ";
            if (!string.IsNullOrEmpty(this.ItemColour)) str += "Cl: " + this.ItemColour + " ";
            if (!string.IsNullOrEmpty(this.ItemGrade)) str += "Gr: " + this.ItemGrade + " ";
            if (!string.IsNullOrEmpty(this.ItemSize)) str += "Sz: " + this.ItemSize + " ";
            if (!string.IsNullOrEmpty(this.RevisionNo)) str += "Rv: " + this.RevisionNo + " ";

            return str;
        }


#endregion
    }
}
