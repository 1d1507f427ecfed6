/*
 * Declares three ORM entities that use no key scheme. JobLinesActuals holds actual quantities,
 * locations and lot attributes per job line code, and JobHeader loads them through its one-to-many
 * reference on OrderNumber. DescriptorMaster and LabourMaster are lookup tables that JobHeader's
 * FindDescriptor and FindLabour search, by code first and by barcode second.
 */
using System;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity(KeyScheme.None)]
    public class JobLinesActuals
    {
        [Field(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.Ascending)]
        public String OrderNumber { get; set; }
        /// <summary>
        /// CodeType is the only column of this entity declared as not allowing nulls.
        /// </summary>
        [Field(Length = 20, AllowsNulls = false)]
        public String CodeType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public String LineCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public String ActualUnit { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity stays distinct from zero.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double? ActualQty { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String ActualWarehouse { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String ActualLocation { get; set; }
        [Field(Length = 30, AllowsNulls = true)]
        public String SerialNo { get; set; }
        [Field(AllowsNulls = true)]
        public DateTime? ExpiryDate { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String BatchNo { get; set; }
        [Field(Length = 10, AllowsNulls = true)]
        public String RevisionNo { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String ItemGrade { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String ItemColour { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String ItemSize { get; set; }
        /// <summary>
        /// These are plain doubles even though they are marked as allowing nulls, so an unset value
        /// reads as 0.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double HeaderSysUniqueId { get; set; }
        [Field(AllowsNulls = true)]
        public double SysUniqueId { get; set; }
    }
    [Entity(KeyScheme.None)]
    public class DescriptorMaster
    {
        /// <summary>
        /// FindDescriptor matches this column before DescriptorBarcode, so a code equal to another
        /// row's barcode resolves to the row that owns the code.
        /// </summary>
        [Field(Length = 50, AllowsNulls = true)]
        public string DescriptorCode { get; set; }

        [Field(Length = 100, AllowsNulls = true)]
        public string DescriptorDescription { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string DescriptorUnit { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string DescriptorBarcode { get; set; }
    }
    [Entity(KeyScheme.None)]
    public class LabourMaster
    {
        /// <summary>
        /// LabourCode is looked up before LabourBarcode, in the same way as the descriptor table.
        /// </summary>
        [Field(Length = 50, AllowsNulls = true)]
        public string LabourCode { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public string LabourDescription { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string LabourUnit { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string LabourBarcode { get; set; }
    }
}
