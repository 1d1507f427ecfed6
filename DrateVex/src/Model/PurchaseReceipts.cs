/*
 * Defines the stored header record for a purchase receipt, mapped through OpenNETCF.ORM
 * attributes. The receipt number is its identity, and receipt lines and allocations link back to
 * it by that same number. Text lengths and nullability are declared per field, so values that are
 * too long or missing must be handled before saving.
 */
using System;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    /// <summary>
    /// KeyScheme.None means the ORM does not generate keys, so ReceiptNumber must be set before the
    /// record is stored.
    /// </summary>
    [Entity(KeyScheme = KeyScheme.None)]
    public class PurchaseReceipts
    {
        /// <summary>
        /// Required and declared unique, with an ascending search order, because child lines and
        /// allocations are looked up by this number.
        /// </summary>
        [Field(AllowsNulls = false, RequireUniqueValue = true, SearchOrder = FieldSearchOrder.Ascending)]
        public int ReceiptNumber { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string OrderNumber { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string ReceiptStatus { get; set; }
        [Field(AllowsNulls = true)]
        public DateTime? ReceiptDate { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string ReceiptReference { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string ReceiptStyle { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string Supplier { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string ReceiptPackingSlip { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string ApprovalStatus { get; set; }
        [Field(AllowsNulls = true)]
        public DateTime? ApprovalDate { get; set; }
        [Field(Length = 30, AllowsNulls = true)]
        public string ApprovalUsername { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public string MatchedStatus { get; set; }
        [Field(Length = 10, AllowsNulls = false)]
        public string CreatedFrom { get; set; }
        /// <summary>
        /// Stored as a non-null short rather than a bool, so callers must always supply a numeric
        /// value here.
        /// </summary>
        [Field(AllowsNulls = false)]
        public short CreatePurchaseInvoice { get; set; }
        [Field(AllowsNulls = false)]
        public short PostPurchaseInvoice { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string PurchaseInvoiceSupplierInvNo { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string SiteName { get; set; }
        /// <summary>
        /// Non-null double, so it defaults to 0 when no value is assigned.
        /// </summary>
        [Field(AllowsNulls = false)]
        public double ReceiptExtValue { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string DefaultReceiptWarehouse { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string DefaultReceiptLocation { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string DefaultAllocationType { get; set; }
        [Field(Length = 90, AllowsNulls = true)]
        public string DefaultAllocationRef { get; set; }
        [Field(AllowsNulls = true)]
        public double? HeaderSysUniqueId { get; set; }

        /// <summary>
        /// Parent references resolve children whose ReceiptNumber matches this record's
        /// ReceiptNumber; the arrays are internal, so they stay within this assembly.
        /// </summary>
        [Reference(typeof(PurchaseReceiptLines), "ReceiptNumber", ReferenceType = ReferenceType.Parent)]
        internal PurchaseReceiptLines[] PurchaseReceiptLines { get; set; }
        [Reference(typeof(PurchaseReceiptAllocations), "ReceiptNumber", ReferenceType = ReferenceType.Parent)]
        internal PurchaseReceiptAllocations[] PurchaseReceiptAllocations { get; set; }
    }
}
