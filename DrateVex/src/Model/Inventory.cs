/*
 * Inventory is an ORM entity for one stock row: an item at a warehouse location, with its unit,
 * quantity and optional tracking attributes such as serial, expiry, batch, revision, grade, colour
 * and size. Rows are read per item code through Load, or built in memory by CreateFromPicks, which
 * merges equal picks and converts each result with PickHelper.ToInventory. The class also draws
 * itself in a custom list view: OnCustomDrawItem passes the two strings from GetData to the shared
 * two-line renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.ORM;
using System.Drawing;
using static System.Windows.Forms.CustomListView;
using System.Text;

namespace DrateVex.Model {
    [Entity]
    public class Inventory : System.Windows.Forms.IListViewDrawItem {

        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string WarehouseCode { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string LocationCode { get; set; }

        [Field(Length = 15, AllowsNulls = true)]
        public string InventoryUnit { get; set; }

        [Field(AllowsNulls = true)]
        public double? InventoryQty { get; set; }

        [Field(Length = 30, AllowsNulls = true)]
        public string SerialNo { get; set; }

        [Field(AllowsNulls = true)]
        public DateTime? ExpiryDate { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string BatchNo { get; set; }

        [Field(Length = 10, AllowsNulls = true)]
        public string RevisionNo { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string ItemGrade { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string ItemColour { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string ItemSize { get; set; }

        [Field(AllowsNulls = false)]
        public Int32 LocationSequence { get; set; }

        /// <summary>
        /// Builds a one-line text dump under short labels; null values such as a missing
        /// InventoryQty come out as empty text after their label.
        /// </summary>
        public string PrintFormated() {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Ic:{0} Iu:{1} Qty:{2} Wh:{3} Lc:{4}", ItemCode, InventoryUnit, InventoryQty, WarehouseCode, LocationCode);
            sb.AppendFormat(" ---- Sn:{0} Ed:{1} Bn:{2} Rn:{3} Gr:{4} Cl:{5} Sz:{6}", SerialNo, ExpiryDate, BatchNo, RevisionNo, ItemGrade, ItemColour, ItemSize);
            return sb.ToString();
        }

        #region IListViewDrawItem Members

        public void OnCustomDrawItem(System.Windows.Forms.ListViewItem i,
System.Drawing.Graphics graphics, RectangleF rectItem,
System.Windows.Forms.CustomListView.ListViewItemStates states) {
           // Drawing is delegated to the shared renderer instance, so this class only decides the
           // text.
           BaseRenderer<TwoLinesItemRenderer>.Instance.Draw(GetData(), 
               i, graphics, rectItem, states);
        }
        string[] GetData() {
            // Serial-tracked stock shows its serial number in place of a quantity. With qty 3.0,
            // unit EA and location A1 this gives "3 EA @ A1", since 0.## drops trailing zeros; a
            // null qty gives " EA @ A1".
            string line1 = string.IsNullOrEmpty( this.SerialNo)? string.Format("{0:0.##} {1} @ {2}", this.InventoryQty, this.InventoryUnit, this.LocationCode):
                string.Format("S/N:{0} @ {1}", this.SerialNo, this.LocationCode);
            // Each attribute that is present adds a labelled entry with a trailing space; with
            // none present, line two stays empty.
            string line2 = "";
            if(this.ExpiryDate.HasValue)         
                line2 += "Exp: "+this.ExpiryDate.Value.ToString("ddMMMyy")+" ";
            if(!string.IsNullOrEmpty(this.BatchNo))
                line2 += "BN: "+this.BatchNo+" ";
            if (!string.IsNullOrEmpty(this.ItemColour))
                line2 += "CL: " + this.ItemColour + " ";
            if (!string.IsNullOrEmpty(this.ItemGrade))
                line2 += "GD: " + this.ItemGrade + " ";
            if (!string.IsNullOrEmpty(this.ItemSize))
                line2 += "SZ: " + this.ItemSize + " ";
            if (!string.IsNullOrEmpty(this.RevisionNo))
                line2 += "RV: " + this.RevisionNo + " ";
            return new string[] { line1, line2 };
        }


        #endregion

        /// <summary>
        /// Copies only warehouse, location and sequence into a new LocationMaster; every other
        /// member keeps its default.
        /// </summary>
        public LocationMaster GetLocation() {
            return new LocationMaster 
            { 
                WarehouseCode = WarehouseCode,
                LocationCode = LocationCode,
                LocationSequence = LocationSequence
            };
        }
        /// <summary>
        /// Shorthand for loading by the item's code; a null item throws when ItemCode is read.
        /// </summary>
        public static IEnumerable<Inventory> Load(DbStores.DataStore ds, ItemMaster item) {
            return Load(ds, item.ItemCode);
        }
        public static IEnumerable<Inventory> Load(DbStores.DataStore store, string itemCode) {
            // Returns every stored row whose ItemCode equals the given code, from the store chosen
            // by the enum value.
            return DbStores.Stores[store].Select<Inventory>("ItemCode", itemCode, false);
        }


        /// <summary>
        /// Entries keep the order in which their first pick arrived. For equal picks A(2) and B(3)
        /// and a different C(1), the result is A(5) and C(1). The merged Qty is written into the
        /// caller's own pick object. Empty input yields an empty list.
        /// </summary>
        internal static IEnumerable<Inventory> CreateFromPicks(IEnumerable<IPick> picks) {
            //combine 
            List<IPick> pl = new List<IPick>();
            foreach (IPick pick in picks) {
                // Copied to a local so the Where lambda captures this iteration's pick.
                IPick p = pick;
                // When a match is found its Qty grows by this pick's Qty and the pick is not
                // added, so the earlier entry alone holds the sum.
                bool combined = false;
                foreach (IPick item in pl.Where(n => PickHelper.Equals(n, p, PickHelper.Compare.IgnoreNone))) {
                    item.Qty += pick.Qty;
                    combined = true;
                }

                if (!combined)
                    pl.Add(pick);
            }
            // ToList converts now, after all merging, so later changes to the picks don't alter
            // the result's quantities.
            return pl.Select(i => PickHelper.ToInventory(i)).ToList();

        }
    }
}
