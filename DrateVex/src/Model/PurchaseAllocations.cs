/*
 * PurchaseAllocations is an ORM entity for one allocation of a purchase order line. It is
 * identified by order number, code type and line code, and holds an allocation type and reference,
 * the quantity allocated and received to date, optional tracking attributes, and source and header
 * ids.
 */
using System;
using OpenNETCF.ORM;

namespace DrateVex.Model {
    [Entity]
    public class PurchaseAllocations {
        [Field(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.First)]
        public string OrderNumber { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string CodeType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string AllocationType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string AllocationReference { get; set; }
        /// <summary>
        /// Both quantities are nullable, so arithmetic on them must supply a value for a missing
        /// figure.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double? AllocationQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? ReceiptQtyToDate { get; set; }
        /// <summary>
        /// These tracking columns match those on Inventory and ItemBarCodes in name, length and
        /// type.
        /// </summary>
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

        /// <summary>
        /// Ids are stored as nullable doubles; HeaderSysUniqueId has the same name and type on
        /// PurchaseLines and the receipt entities, so rows can be matched on it.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double? SourceSysUniqueId { get; set; }
        [Field(AllowsNulls = true)]
        public double? HeaderSysUniqueId { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public string SourceLineDescription { get; set; }
    }
}
