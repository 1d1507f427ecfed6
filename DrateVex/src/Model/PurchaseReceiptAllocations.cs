/*
 * PurchaseReceiptAllocations is an ORM entity for one allocation within a purchase receipt. It
 * holds the receipt and order numbers, the allocation's type, reference and quantity, the quantity
 * received now and to date, the receiving warehouse and location, tracking attributes, and source,
 * allocation and header ids.
 */
using OpenNETCF.ORM;
using System;

namespace DrateVex.Model {

    [Entity]
    public class PurchaseReceiptAllocations {
        /// <summary>
        /// None is 0, the default for a new instance; the meaning of New and Update lies with the
        /// code that sets them.
        /// </summary>
        public enum UpdateType {
            None=0,
            New,
            Update
        }
        /// <summary>
        /// A plain field with no Field attribute, so the ORM holds it in memory only, not as a
        /// column.
        /// </summary>
        public UpdateType Update = UpdateType.None;


        [Field(AllowsNulls = true)]
        public int? ReceiptNumber { get; set; }
        [Field(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.First)]
        public string OrderNumber { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string CodeType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string AllocationType { get; set; }
        /// <summary>
        /// Allows 90 characters, against 50 for the same column in PurchaseAllocations.
        /// </summary>
        [Field(Length = 90, AllowsNulls = true)]
        public string AllocationReference { get; set; }
        [Field(AllowsNulls = true)]
        public double? AllocationQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? ReceiptQty { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string ReceiptWarehouse { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string ReceiptLocation { get; set; }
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
        [Field(AllowsNulls = true)]
        public double? ReceiptQtyToDate { get; set; }

        [Field(AllowsNulls = true)]
        public double? SourceSysUniqueId { get; set; }
        [Field(AllowsNulls = true)]
        public double? PurchaseAllOCSysUniqueId { get; set; }
        [Field(AllowsNulls = true)]
        public double? HeaderSysUniqueId { get; set; }
        /// <summary>
        /// Unlike the other ids, this is a non-nullable double that reads 0 on a new instance.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double SysUniqueId { get; set; }
    }
}
