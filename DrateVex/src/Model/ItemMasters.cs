/*
 * These are per-item reference tables for the ORM. Each class is an entity keyed by a non-null
 * ItemCode, set as the first search field. Its other fields hold one allowed value or set of
 * values for that item: a size, pack size, unit conversion, grade, level code, dimension set,
 * batch, barcode or revision. An item can therefore appear in several rows of one table.
 * ItemBarCodes also implements IBarcodeInfo, so a barcode row can be passed to methods that take
 * that interface, such as PurchaseLines.CreatePick.
 */
using System;
using System.Linq;
using OpenNETCF.ORM;


namespace DrateVex.Model {
    [OpenNETCF.ORM.Entity]
    public class ItemSizes {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string SizeCode { get; set; }

    }

    /// <summary>
    /// Pairs an item with a named pack size; PackSize may not be null here, unlike most attribute
    /// columns.
    /// </summary>
    [Entity]
    public class ItemPackSizes {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 50, AllowsNulls = false)]
        public string PackSize { get; set; }
        /// <summary>
        /// Nullable, so code that reads the factor must handle a row with none.
        /// </summary>
        [Field(AllowsNulls = true)]
        public double? ConversionFactor { get; set; }
    }

    /// <summary>
    /// Describes converting an item to ToUnit by ConversionFactor; ToUnit is required, and the
    /// factor may be null.
    /// </summary>
    [Entity]
    public class ItemUnits {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 15, AllowsNulls = false)]
        public string ToUnit { get; set; }
        [Field(AllowsNulls = true)]
        public double? ConversionFactor { get; set; }
    }

    [Entity]
    public class ItemGrades {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string GradeNo { get; set; }
    }

    /// <summary>
    /// Holds an optional integer level code per item.
    /// </summary>
    [OpenNETCF.ORM.Entity]
    public class ItemLevelCodes {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(AllowsNulls = true)]
        public int? LevelCode { get; set; }
    }

    /// <summary>
    /// Physical measures per item in its InventoryUnit; each measure is optional and stored as a
    /// nullable double.
    /// </summary>
    [OpenNETCF.ORM.Entity]
    public class ItemDimensions {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string InventoryUnit { get; set; }
        [Field( AllowsNulls = true )]
        public double? ItemUnitWeight { get; set; }
        [Field(AllowsNulls = true)]
        public double? ItemUnitVolume { get; set; }
        [Field(AllowsNulls = true)]
        public double? ItemUnitArea { get; set; }
        [Field(AllowsNulls = true)]
        public double? ItemUnitLength { get; set; }
        [Field(AllowsNulls = true)]
        public double? ItemUnitWidth { get; set; }
    }

    /// <summary>
    /// Lists known batch numbers for an item with an optional description.
    /// </summary>
    [OpenNETCF.ORM.Entity]
    public class ItemBatches {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string BatchNo { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string BatchDescription { get; set; }
    }

    /// <summary>
    /// Maps a scanned code to an item and unit, plus the same tracking attributes that Inventory
    /// carries, so one barcode can stand for a specific batch, expiry, revision, grade, colour or
    /// size.
    /// </summary>
    [OpenNETCF.ORM.Entity]
    public class ItemBarCodes : IBarcodeInfo {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string ItemUnit { get; set; }
        /// <summary>
        /// Also marked as a first search field so lookups can go by the barcode itself;
        /// RequireUniqueValue is false, so one barcode may occur in several rows.
        /// </summary>
        [Field(Length = 50, AllowsNulls = true, RequireUniqueValue = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemBarCode { get; set; }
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
    }

    /// <summary>
    /// Lists an item's revision numbers with an optional revision date.
    /// </summary>
    [OpenNETCF.ORM.Entity]
    public class ItemRevisions {
        [Field(Length = 50, AllowsNulls = false, SearchOrder = FieldSearchOrder.First)]
        public string ItemCode { get; set; }
        [Field(Length = 10, AllowsNulls = true)]
        public string RevisionNo { get; set; }
        [Field(AllowsNulls = true)]
        public DateTime? RevisionDate { get; set; }
    }

}
