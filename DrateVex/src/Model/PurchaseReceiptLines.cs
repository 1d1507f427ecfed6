/*
 * PurchaseReceiptLines is an ORM entity for one line of a purchase receipt. It holds the order and
 * line it came from, the remaining order quantity, the quantity received, the matched quantity and
 * status, and the supplier's unit, quantity and price. Links to the purchase line and header are
 * kept as nullable double ids.
 */
using OpenNETCF.ORM;

namespace DrateVex.Model {
    [Entity]
    public class PurchaseReceiptLines {
        [Field(AllowsNulls = true)]
        public int? ReceiptNumber { get; set; }
        [Field(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.First)]
        public string OrderNumber { get; set; }
        [Field(AllowsNulls = true)]
        public int? LineNumber { get; set; }
        /// <summary>
        /// CodeType, MatchedLineStatus and both prices are the only non-nullable columns besides
        /// the numbers typed as plain double.
        /// </summary>
        [Field(Length = 20, AllowsNulls = false)]
        public string CodeType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public string LineDescription { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string LineUnit { get; set; }
        [Field(AllowsNulls = true)]
        public double? RemainOrderQty { get; set; }
        [Field(AllowsNulls = false)]
        public double OrderUnitPrice { get; set; }
        [Field(AllowsNulls = true)]
        public double? ReceiptQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? MatchedLineQty { get; set; }
        [Field(Length =20, AllowsNulls = false)]
        public string MatchedLineStatus { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string SupplierCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string SupplierUnit { get; set; }
        /// <summary>
        /// Supplier quantity and price are kept beside the order-unit values, so one line records
        /// both units.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double? SupplierQty { get; set; }
        [Field(AllowsNulls = false)]
        public double SupplierUnitPrice { get; set; }
        [Field(AllowsNulls = true)]
        public double? PurchaseLineSysUniqueId { get; set; }
        [Field(AllowsNulls = true)]
        public double? HeaderSysUniqueId { get; set; }
    }
}
