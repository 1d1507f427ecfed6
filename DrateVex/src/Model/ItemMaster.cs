/*
 * Represents an item record mapped by the OpenNETCF ORM, with helpers that convert quantities
 * between units, match barcodes, check that a pick carries every tracked attribute, and choose the
 * next location to pick from. An instance obtained through Load or Find remembers its data store,
 * and each child collection is queried from that store on first access and then kept in an array.
 * Inventory rows are folded into per-location summaries in the base unit, picks are subtracted,
 * and the lowest location sequence among the rest gives the next pick location, whose sequence is
 * then cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Config;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity(KeyScheme.None)]
    public class ItemMaster
    {
        /// <summary>
        /// -1 marks the value as not yet computed; the first GetDefaultLocationSequence call
        /// replaces it with the issue location's sequence or int.MaxValue, and nothing here ever
        /// resets it.
        /// </summary>
        private int _oldDefaultSequence = -1;
        /// <summary>
        /// -1 marks the value as not yet computed; GetNextPickLocationSequence fills it on first
        /// use and UpdateLocationSequence overwrites it with 1.
        /// </summary>
        private int _oldSequence = -1;

        /// <summary>
        /// Primary key: Load fetches by it and every lazy child collection selects its rows by
        /// matching ItemCode.
        /// </summary>
        [Field(Length = 50, AllowsNulls = false, RequireUniqueValue = true, IsPrimaryKey = true)]
        public string ItemCode { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public string ItemDescription { get; set; }
        [Field(Length = 15, AllowsNulls = true)]
        public string ItemUnit { get; set; }
        /// <summary>
        /// Not unique, so Find's fallback lookup on this column takes the first matching row.
        /// </summary>
        [Field(Length = 50, AllowsNulls = true, RequireUniqueValue = false, SearchOrder = FieldSearchOrder.Ascending)]
        public string ItemBarCode { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string ItemCategory { get; set; }
        [Field(AllowsNulls = true)]
        public double? OnHandQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? SupplyQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? DemandQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? AvailableQty { get; set; }
        [Field(AllowsNulls = true)]
        public double? FreeQty { get; set; }
        [Field(AllowsNulls = false)]
        public double LastCost { get; set; }
        [Field(AllowsNulls = false)]
        public double StandardCost { get; set; }
        [Field(AllowsNulls = false)]
        public double AverageCost { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string DefaultIssueWhouse { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string DefaultReceiptWhouse { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string DefaultIssueLocation { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public string DefaultReceiptLocation { get; set; }
        /// <summary>
        /// Each tracking flag counts as on when greater than zero; ValidatePick then demands the
        /// matching attribute on a pick, and ExpiryTracked also makes ItemInventory sort by expiry.
        /// </summary>
        [Field(AllowsNulls = false)]
        public short SerialTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short ExpiryTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short RevisionTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short BatchTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short ColourTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short GradeTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short SizeTracked { get; set; }
        [Field(AllowsNulls = false)]
        public short QtyDimPackSize { get; set; }
        [Field(AllowsNulls = false)]
        public short BatchRestricted { get; set; }
        [Field(AllowsNulls = false)]
        public short GradeRestricted { get; set; }
        [Field(AllowsNulls = false)]
        public short SizeRestricted { get; set; }
        [Field(AllowsNulls = false)]
        public short ColourRestricted { get; set; }
        [Field(Length = 30, AllowsNulls = true)]
        public string AdditionalField_1 { get; set; }

        /// <summary>
        /// Backing caches for the lazy collection properties below; null means not loaded yet, and
        /// an array, even an empty one, means loaded, so no further query runs.
        /// </summary>
        protected ItemBatches[] _itemBatches;
        protected ItemColours[] _itemColours;
        protected ItemGrades[] _itemGrades;
        protected ItemUnits[] _itemUnits;
        protected ItemBarCodes[] _itemBarCodes;
        protected ItemSizes[] _itemSizes;
        protected ItemRevisions[] _itemRevisions;
        protected ItemLevelCodes[] _itemLevelCodes;
        protected Inventory[] _inventory;
        protected ItemPackSizes[] _itemPackSizes;

        /// <summary>
        /// When true, ValidatePick requires both a warehouse and a location on the pick.
        /// </summary>
        internal virtual bool IsPhysicalItem()
        {
            return true;
        }

        /// <summary>
        /// Converts every pick to the base unit and adds them up; an empty sequence gives 0, and
        /// AdjustNumber passes the sum through unchanged.
        /// </summary>
        internal double GetAdjustedBaseQty(IEnumerable<IPick> picks)
        {
            return AdjustNumber(picks.Sum(i => GetBaseQty(i)));
        }

        internal double GetAdjustedBaseQty(IEnumerable<Inventory> inventory)
        {
            return AdjustNumber(inventory.Sum(i => GetBaseQty(i)));
        }

        internal double GetBaseQty(IPick p)
        {
            return GetBaseQty(p.ItemUnit, p.Qty);
        }

        internal double GetBaseQty(Inventory p)
        {
            // A row with no quantity counts as 0.
            return GetBaseQty(p.InventoryUnit, p.InventoryQty ?? 0);
        }

        /// <summary>
        /// Quantities already in the base unit come back as given. Otherwise the first ItemUnits
        /// row whose ToUnit equals the unit supplies the multiplier, with a null factor treated as
        /// 1: for base unit each and a box row with factor 12, 3 box gives 36. A unit with no
        /// matching row is returned unchanged.
        /// </summary>
        internal double GetBaseQty(string unit, double qty)
        {
            if (unit == ItemUnit)
            {
                return qty;
            }
            foreach (ItemUnits itemUnit in ItemUnits.Where(i => i.ToUnit == unit))
            {
                return qty * (itemUnit.ConversionFactor??1);
            }
            return qty;
        }

        /// <summary>
        /// Inverse of GetBaseQty: divides by the first matching row's factor, so 36 converted to
        /// box with factor 12 gives 3. There is no comparison with ItemUnit here; any unit without
        /// a matching row returns baseQty unchanged.
        /// </summary>
        internal double GetUnitQty(string unit, double baseQty)
        {
            foreach (ItemUnits itemUnit in ItemUnits)
            {
                if (itemUnit.ToUnit == unit)
                {
                    return baseQty/(itemUnit.ConversionFactor??1);
                }
            }
            return baseQty;
        }

        internal static bool IsMore(double a, double b)
        {
            // Both values are rounded to six decimals before comparing, so 1.0000004 is not more
            // than 1.0; IsLess uses the same rounding.
            return Math.Round(a, 6)>Math.Round(b, 6);
        }

        internal static bool IsLess(double a, double b)
        {
            return Math.Round(a, 6)<Math.Round(b, 6);
        }

        internal static bool IsSame(double a, double b)
        {
            // Uses an absolute tolerance of 0.00001 instead of rounding, so the two kinds of test
            // can disagree: 1.000005 and 1.0 count as the same here, yet IsMore reports 1.000005
            // as more than 1.0.
            return Math.Abs(a-b)<0.00001;
        }

        internal double GetUnitQty(string newUnit, IPick p)
        {
            // Goes through the base unit: a pick of 2 box with factor 12 becomes 24, and asking
            // for each when no row has ToUnit each returns 24.
            return AdjustNumber(GetUnitQty(newUnit, GetBaseQty(p.ItemUnit, p.Qty)));
        }

        internal LastBatchExpiryValues GetLastBatchExpiryValues()
        {
            // Queries the store recorded by Load, so this instance must have come from Load or
            // Find; returns null when no row has this ItemCode.
            return DbStores.Stores[Store].Select<LastBatchExpiryValues>("ItemCode", ItemCode).FirstOrDefault();
        }

        internal double AdjustNumber(double sum)
        {
            return sum;
        }

        private ItemBarCodes FindItemBarcodes(string bc)
        {
            if (ItemBarCodes == null) return null;
            // Exact, case-sensitive string comparison over this item's cached barcode rows; the
            // first match wins.
            return ItemBarCodes.FirstOrDefault(i => i.ItemBarCode == bc);
        }

        /// <summary>
        /// Checks the same three sources as Find, in the same order, but only for this item;
        /// itemBarcode is filled only on a barcode-table hit, so a match on ItemCode or ItemBarCode
        /// returns true with itemBarcode null.
        /// </summary>
        internal bool ContainsBarcode(string barcode, out IBarcodeInfo itemBarcode)
        {
            itemBarcode = null;
            var bc = FindItemBarcodes(barcode);
            if (bc != null)
            {
                itemBarcode = bc;
                return true;
            }
            if (ItemCode == barcode)
            {
                return true;
            }
            if (ItemBarCode == barcode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flags combine with bitwise or: IgnoreItemExpiry | IgnoreItemBatch has value 3 and skips
        /// both the expiry and batch checks.
        /// </summary>
        [Flags]
        public enum ValidationOption
        {
            None = 0,
            IgnoreItemExpiry = (1<<0),
            IgnoreItemBatch = (1<<1),
        }

        internal void ValidatePick(IPick pick)
        {
            ValidatePick(pick, ValidationOption.None);
        }

        /// <summary>
        /// Collects every missing attribute into one NeedMoreDataException and throws only if at
        /// least one was added, otherwise returns normally. For example, a serial- and
        /// batch-tracked item whose pick has neither, with no options, throws with NeededFields
        /// serial number and batch. The options can waive only the expiry and batch checks.
        /// </summary>
        internal void ValidatePick(IPick pick, ValidationOption options)
        {
            var needMoreData = new NeedMoreDataException();
            if (IsPhysicalItem())
            {
                // A missing warehouse, a missing location or both add a single location entry.
                if (string.IsNullOrEmpty(pick.Location) || string.IsNullOrEmpty(pick.Warehouse))
                {
                    needMoreData.NeededFields.Add("location");
                }
            }
            if (SerialTracked > 0)
            {
                if (string.IsNullOrEmpty(pick.SerialNo))
                {
                    needMoreData.NeededFields.Add("serial number");
                }
            }
            if (ExpiryTracked > 0)
            {
                if (!pick.ExpiryDate.HasValue && ((options & ValidationOption.IgnoreItemExpiry) == 0))
                {
                    needMoreData.NeededFields.Add("expiry date");
                }
            }
            if (ColourTracked > 0)
            {
                if (string.IsNullOrEmpty(pick.ItemColour))
                {
                    needMoreData.NeededFields.Add("colour");
                }
            }
            if (SizeTracked > 0)
            {
                if (string.IsNullOrEmpty(pick.ItemSize))
                {
                    needMoreData.NeededFields.Add("size");
                }
            }
            if (GradeTracked > 0)
            {
                if (string.IsNullOrEmpty(pick.ItemGrade))
                {
                    needMoreData.NeededFields.Add("grade");
                }
            }
            if (RevisionTracked > 0)
            {
                if (string.IsNullOrEmpty(pick.RevisionNo))
                {
                    needMoreData.NeededFields.Add("revision");
                }
            }
            if (BatchTracked > 0)
            {
                if (string.IsNullOrEmpty(pick.BatchNo) && ((options & ValidationOption.IgnoreItemBatch) == 0))
                {
                    needMoreData.NeededFields.Add("batch");
                }
            }
            if (needMoreData.NeededFields.Count > 0) // invalid
            {
                throw needMoreData;
            }
        }

        /// <summary>
        /// The lookup order is an exact barcode-table hit, then the primary key, then the
        /// ItemBarcode column. The first hit wins; bi is the barcode-table row (its unit, batch and
        /// other attributes seed the pick), or null when the hit is not in that table.
        /// </summary>
        internal static ItemMaster Find(DbStores.DataStore store, string barcode, out IBarcodeInfo bi)
        {
            bi = null;
            // search barcodes
            var exactBarcode = DbStores.Stores[store].Select<ItemBarCodes>("ItemBarCode", barcode, true).FirstOrDefault();
            if (exactBarcode != null)
            {
                bi = exactBarcode;
                // If the barcode row points at an ItemCode that Load cannot find, null is returned
                // here without trying the other two lookups.
                return Load(store, exactBarcode.ItemCode);
            }
            // search itemcode
            var item = Load(store, barcode);

            if (item==null)
            {
                // search item barcode
                var barcodeItem = DbStores.Stores[store].Select<ItemMaster>("ItemBarcode", barcode, true).FirstOrDefault();
                if (barcodeItem != null)
                {
                    item = Load(store, barcodeItem.ItemCode);
                }
            }
            return item;
        }
        #region Arrangement

        /// <summary>
        /// Set only by Load; every lazy collection and GetLastBatchExpiryValues read
        /// DbStores.Stores[Store], so an instance created any other way queries the store named by
        /// this property's default value.
        /// </summary>
        private DbStores.DataStore Store { get; set; }

        internal static ItemMaster Load(DbStores.DataStore store, string itemid)
        {
            var item = DbStores.Stores[store].LoadCached<ItemMaster>(itemid);
            if (item!=null) item.Store = store;
            return item;
        }

        /// <summary>
        /// The first read selects this item's rows from its store and caches them; later reads
        /// return the cached array even if the store changes. The setter snapshots value with
        /// ToArray, so value must not be null. The other collection properties below follow the
        /// same pattern.
        /// </summary>
        internal IEnumerable<ItemBatches> ItemBatches
        {
            get
            {
                return _itemBatches ??
                    (_itemBatches = DbStores.Stores[Store].Select<ItemBatches>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemBatches = value.ToArray();
            }
        }

        internal IEnumerable<ItemColours> ItemColours
        {
            get
            {
                return _itemColours ??
                    (_itemColours = DbStores.Stores[Store].Select<ItemColours>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemColours = value.ToArray();
            }
        }

        internal IEnumerable<ItemGrades> ItemGrades
        {
            get
            {
                return _itemGrades ??
                    (_itemGrades = DbStores.Stores[Store].Select<ItemGrades>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemGrades = value.ToArray();
            }
        }

        /// <summary>
        /// Conversion rows used by GetBaseQty, GetUnitQty and GetSmallestUom; with no rows every
        /// unit converts one to one.
        /// </summary>
        internal IEnumerable<ItemUnits> ItemUnits
        {
            get
            {
                return _itemUnits ??
                    (_itemUnits = DbStores.Stores[Store].Select<ItemUnits>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemUnits = value.ToArray();
            }
        }

        internal IEnumerable<ItemBarCodes> ItemBarCodes
        {
            get
            {
                return _itemBarCodes ??
                    (_itemBarCodes = DbStores.Stores[Store].Select<ItemBarCodes>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemBarCodes = value.ToArray();
            }
        }

        internal IEnumerable<ItemSizes> ItemSizes
        {
            get
            {
                return _itemSizes ??
                    (_itemSizes = DbStores.Stores[Store].Select<ItemSizes>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemSizes = value.ToArray();
            }
        }

        internal IEnumerable<ItemRevisions> ItemRevisions
        {
            get
            {
                return _itemRevisions ??
                    (_itemRevisions = DbStores.Stores[Store].Select<ItemRevisions>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemRevisions = value.ToArray();
            }
        }

        internal IEnumerable<ItemLevelCodes> ItemLevelCodes
        {
            get
            {
                return _itemLevelCodes ??
                    (_itemLevelCodes = DbStores.Stores[Store].Select<ItemLevelCodes>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemLevelCodes = value.ToArray();
            }
        }

        /// <summary>
        /// Loaded through Inventory.Load rather than a plain select; for expiry-tracked items the
        /// rows are ordered by ExpiryDate ascending so the earliest expiry comes first. Cached like
        /// the other collections.
        /// </summary>
        internal IEnumerable<Inventory> ItemInventory
        {
            get
            {
                if (_inventory != null) return _inventory;
                if (ExpiryTracked > 0)
                {
                    _inventory = Inventory.Load(Store, this).OrderBy(i => i.ExpiryDate).ToArray();
                }
                else
                {
                    _inventory = Inventory.Load(Store, this).ToArray();
                }
                return _inventory;
            }
            set
            {
                _inventory = value.ToArray();
            }
        }

        internal IEnumerable<ItemPackSizes> ItemPackSizes
        {
            get
            {
                return _itemPackSizes ??
                    (_itemPackSizes = DbStores.Stores[Store].Select<ItemPackSizes>("ItemCode", ItemCode, false).ToArray());
            }
            set
            {
                _itemPackSizes = value.ToArray();
            }
        }

        #endregion
        #region smart inventory?

        /// <summary>
        /// Sums the cached inventory rows in the base unit; the OnHandQty column is not consulted.
        /// </summary>
        internal double GetOnHandQty()
        {
            return GetAdjustedBaseQty(ItemInventory);
        }

        /// <summary>
        /// Groups rows by the encoded warehouse and location, adding base quantities. Rows with a
        /// positive or null quantity are kept (null adds 0); zero or negative rows are skipped. The
        /// first row for a key supplies LocationSequence. With a box factor of 12, rows of 2 box
        /// and 5 each at one location give a single summary of 29.
        /// </summary>
        internal IEnumerable<InventorySummary> GetInventorySummary(IEnumerable<Inventory> inventory)
        {
            Dictionary<string, InventorySummary> loc = new Dictionary<string, InventorySummary>();
            foreach (var p in inventory)
            {
                if ((p.InventoryQty > 0) || (! p.InventoryQty.HasValue))
                {
                    var key = LocationMaster.Encode(p.WarehouseCode, p.LocationCode);

                    if (loc.ContainsKey(key))
                    {
                        loc[key].Qty += GetBaseQty(p);
                    }
                    else
                    {
                        loc[key] = new InventorySummary()
                        {
                            LocationSequence = p.LocationSequence,
                            Unit = ItemUnit,
                            WarehouseCode = p.WarehouseCode,
                            LocationCode = p.LocationCode,
                            Qty = GetBaseQty(p)
                        };
                    }
                }
            }
            return loc.Values;
        }

        /// <summary>
        /// Base quantity in inventory rows that PickHelper.Equals matches to newPick under
        /// comparison c, minus the base quantity of matching picks; 10 on hand with picks of 4
        /// gives 6, and picking more than is on hand gives a negative result.
        /// </summary>
        internal double GetAvailableInventoryForAPick(IPick newPick, IEnumerable<IPick> allPicks, IEnumerable<Inventory> inventory, PickHelper.Compare c)
        {
            var availableInventoryQty = AdjustNumber(inventory.Where(i => PickHelper.Equals(newPick, i, c)).Select(i => GetBaseQty(i)).Sum());

            var picksForThisLocation = AdjustNumber(allPicks.Where(i => PickHelper.Equals(newPick, i, c)).Select(i => GetBaseQty(i)).Sum());

            return AdjustNumber(availableInventoryQty - picksForThisLocation);
        }

        /// <summary>
        /// Returns nothing; the summary objects are changed in place. Each pick's base quantity
        /// comes off every summary at the same warehouse and location, picks at locations with no
        /// summary are ignored, and quantities may drop below zero.
        /// </summary>
        internal void SubtractPicksFromInventorySummary(IEnumerable<InventorySummary> loc, IEnumerable<IPick> picks)
        {
            InventorySummary[] sum = loc as InventorySummary[] ?? loc.ToArray();
            foreach (var p in picks)
            {
                IPick p1 = p;
                var matches = sum.Where(l => l.WarehouseCode == p1.Warehouse && l.LocationCode == p1.Location);

                foreach(InventorySummary summary in matches)
                {
                    summary.Qty -= GetBaseQty(p);
                }
            }
        }

        /// <summary>
        /// Unlike SubtractPicksFromInventorySummary, each pick reduces only the first matching
        /// summary because of the break. The returned query keeps summaries still above zero,
        /// ordered by location sequence: a location holding 10 with picks of 4 and 6 drops out.
        /// </summary>
        internal IEnumerable<InventorySummary> GetAvailableLocationsForPicking(IEnumerable<IPick> allPicks, IEnumerable<Inventory> inventory)
        {
            var loc = GetInventorySummary(inventory);
            var sum = loc as InventorySummary[] ?? loc.ToArray();
            foreach (var p in allPicks)
            {
                IPick p1 = p;
                var matches = sum.Where(l => l.WarehouseCode == p1.Warehouse && l.LocationCode == p1.Location);

                foreach (InventorySummary summary in matches)
                {
                    summary.Qty -= GetBaseQty(p);
                    break;
                }
            }
            return sum.Where(t => t.Qty>0).OrderBy(t => t.GetLocationSequence());
        }

        /// <summary>
        /// The line's order must be a BasePickableOrder, since its picks for this item are fetched
        /// through that cast. Summaries left at zero or below are kept and the result is unsorted.
        /// </summary>
        internal IEnumerable<InventorySummary> GetAvailableInventory(IPickableLine line)
        {
            var allPicks = ((line.GetLineOrder() as BasePickableOrder).GetItemPicks(ItemCode));
            var loc = GetInventorySummary(line.GetInventory());
            var sum = loc as InventorySummary[] ?? loc.ToArray();
            SubtractPicksFromInventorySummary(sum, allPicks);
            return sum;
        }

        /// <summary>
        /// Computed once per instance; a default issue location that LocationHelper cannot find
        /// gives int.MaxValue, which sorts last in ascending order.
        /// </summary>
        internal int GetDefaultLocationSequence()
        {
            if (_oldDefaultSequence != -1) return _oldDefaultSequence;
            var loc = LocationHelper.Find(DefaultIssueWhouse, DefaultIssueLocation);
            if (loc == null)
            {
                _oldDefaultSequence = int.MaxValue;
            }else
            {
                _oldDefaultSequence = loc.GetLocationSequence();
            }
            return _oldDefaultSequence;
        }

        /// <summary>
        /// Only the first call looks at line: the result, including int.MaxValue when no location
        /// qualifies, is cached in _oldSequence and returned on every later call whatever line is
        /// passed.
        /// </summary>
        internal int GetNextPickLocationSequence(IPickableLine line)
        {
            int sequence = int.MaxValue;
            if (_oldSequence != -1)
            {
                return _oldSequence;
            }
            InventorySummary nextLocation = GetNextPickLocation(line);
            if (nextLocation != null)
            {
                sequence = nextLocation.GetLocationSequence();
            }
            _oldSequence = sequence;
            return sequence;
        }

        /// <summary>
        /// After this, GetNextPickLocationSequence returns 1 without scanning inventory.
        /// </summary>
        internal void UpdateLocationSequence()
        {
            _oldSequence = 1;
        }

        /// <summary>
        /// Scans every summary from GetAvailableInventory, including those with nothing left, skips
        /// ones with no LocationSequence and keeps the strictly smallest, so ties go to the
        /// earliest. Sequences 5, null, 3, 3 select the first location with 3; null means no
        /// summary had a sequence.
        /// </summary>
        internal InventorySummary GetNextPickLocation(IPickableLine line)
        {
            InventorySummary pickLoc = null;
            int minLocationSeq = int.MaxValue;
            var tmpLoc = GetAvailableInventory(line);
            foreach (InventorySummary loc in tmpLoc)
            {
                if (loc.LocationSequence != null)
                {
                    int? locSq = loc.LocationSequence;

                    if (locSq < minLocationSeq)
                    {
                        pickLoc = loc;
                        minLocationSeq = loc.GetLocationSequence();
                    }
                }
            }
            return pickLoc;
        }

        /// <summary>
        /// Not cached, unlike the issue and pick sequences; an unknown receipt location gives
        /// int.MaxValue.
        /// </summary>
        internal int GetReceiptLocationSequence()
        {
            var loc = LocationHelper.Find(DefaultReceiptWhouse, DefaultReceiptLocation);
            if (loc != null) return loc.GetLocationSequence();
            return int.MaxValue;
        }

        /// <summary>
        /// Starts from the base unit at factor 1 and switches to any unit whose factor is smaller,
        /// skipping null factors. With base kg and rows g at 0.001 and box at 10, g is returned; if
        /// no factor is below 1, the base unit is returned.
        /// </summary>
        internal string GetSmallestUom()
        {
            string uom = ItemUnit;
            double smallestFactor = 1;
            foreach (ItemUnits unit in ItemUnits)
            {
                if (unit.ConversionFactor.HasValue)
                {
                    if (unit.ConversionFactor < smallestFactor)
                    {
                        smallestFactor = unit.ConversionFactor.HasValue? (double) unit.ConversionFactor: 1;
                        uom = unit.ToUnit;
                    }
                }
            }
            return uom;
        }
        #endregion

        /// <summary>
        /// Per-location total for one item; GetInventorySummary fills Qty in the base unit and sets
        /// Unit to ItemUnit, and the subtract helpers change Qty in place.
        /// </summary>
        internal class InventorySummary : LocationMaster
        {
            internal double Qty;
            internal string Unit;
        }
    }

    /// <summary>
    /// An item that is not physical, so ValidatePick never asks it for a location.
    /// </summary>
    public class FakeItemMaster : ItemMaster
    {
        internal override bool IsPhysicalItem()
        {
            return false;
        }

        public FakeItemMaster()
        {
            ItemCode = "_alc_fake_";
            DefaultIssueLocation = "";
            DefaultReceiptLocation = "";
            DefaultReceiptWhouse = "";
            // The quantity columns are set large, but GetOnHandQty sums the empty inventory and
            // returns 0.
            FreeQty = 999999999;
            ItemBarCode = "";
            OnHandQty = 999999999;
            ItemUnit = "each";
            AvailableQty = 9999999;
            // Non-null empty caches stop the lazy getters from querying DbStores, so Store need
            // not be set; with no unit rows every quantity converts one to one.
            _itemBatches = new ItemBatches[0];
            _itemColours = new ItemColours[0];
            _itemGrades = new ItemGrades[0];
            _itemUnits = new ItemUnits[0];
            _itemBarCodes = new ItemBarCodes[0];
            _itemSizes = new ItemSizes[0];
            _itemRevisions = new ItemRevisions[0];
            _itemLevelCodes = new ItemLevelCodes[0];
            _inventory = new Inventory[0];
            _itemPackSizes = new ItemPackSizes[0];
        }
    }
}
