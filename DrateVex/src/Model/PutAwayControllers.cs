/*
 * Defines five order kinds for the picking screens, each a BasePickableOrder tied to its own data
 * store and pick store through the base constructor. Each kind builds its lines differently.
 * Put-away and replenish read whole line tables from the data store. Transfer builds lines from
 * the picks it holds, stocktake shows its recent count history as lines, and replenish delivery
 * groups inventory by item. GetMessage overrides change the screen text for each order kind and
 * fall back to the base for any message they do not list. Initialise is expected before GetLines,
 * since until then put-away, stocktake and replenish hold no line collection at all.
 */
namespace DrateVex.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DrateVex.Common;

    using OpenNETCF.ORM;

    /// <summary>
    /// Put-away order keyed by OrderNumber; its lines are all PutAwayLine rows in the put-away data
    /// store, and the header row is deleted once submitted.
    /// </summary>
    [Entity(KeyScheme.None)]
    public class PutAwayHeader : BasePickableOrder
    {
        /// <summary>
        /// Put-away wording for the shared order messages; any message not matched falls through to
        /// the base text.
        /// </summary>
        public override string GetMessage(OrderMessage msg)
        {
            switch (msg)
            {
                case OrderMessage.SubmitSuccess:
                    return "Items submitted successfully.";

                case OrderMessage.SubmitProgress:
                    // While lines are still open only the upload notice shows; a completed
                    // put-away gets a completion line in front of it.
                    if (!this.IsCompleted())
                    {
                        return "Uploading data.\nPlease wait...";
                    }

                    return "PutAway Completed!\nUploading data.\nPlease wait...";

                case OrderMessage.PromptBeforeResetOrderPickings:
                    return "Reset all PutAways?";

                case OrderMessage.PromptBeforeResetLinePickings:
                    return "Reset PutAways for the selected line?";

                case OrderMessage.PromptBeforeExitOrderWithPicks:
                    return "You have PutAway one or more items that have not been submited to server.\n\nSubmit them now?";

                case OrderMessage.BarcodeNotInAOrder:
                    return "You are trying to PutAway something that is not ordered.\nPlease check the order.";
                    
                case OrderMessage.LineAlreadyCompleted:
                    return "Selected line has already been PutAway!";

                case OrderMessage.CompleteLinePrompt:
                    // Format template filled by the caller: placeholders {1} to {3} use the 0.00
                    // pattern, so a quantity of 2.5 prints as 2.50.
                    return "Hide {0} line?\n To Put Qty: {1:0.00}\nAlready Put: {2:0.00}\nMissing Qty: {3:0.00}";

                case OrderMessage.RefreshOrderPrompt:
                    return "Referesh the current PutAway?";

                case OrderMessage.PromptToAllowOverpick:
                    return "You are trying to PutAway more than is required.\n\r" + "\n" + "\rAccept?";

                default:
                    return base.GetMessage(msg);
            }
        }

        [Field(Length = 15, AllowsNulls = false, IsPrimaryKey = true)]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Put-aways skip packing and do not check picks against inventory.
        /// </summary>
        public PutAwayHeader()
            : base(
                  DbStores.DataStore.PutAwayDbStore, 
                  DbStores.PickStore.PutAwayPickStore, 
                  new PutAwayUiConfiguration(), 
                  typeof(TransferPickLine))
        {
            needsPacking = false;
            validatePicksAgainstInventory = false;
        }

        public override string GetOrderNumber()
        {
            return this.OrderNumber;
        }

        /// <summary>
        /// Base submit steps run first, then this header's row is removed by its OrderNumber key.
        /// </summary>
        protected override void OnAfterSubmit()
        {
            base.OnAfterSubmit();
            DbStores.Stores[DataStore].Delete<PutAwayHeader>(OrderNumber);
        }

        /// <summary>
        /// Set only in Initialise, so it is null, and GetLines returns null, until Initialise has
        /// run.
        /// </summary>
        PutAwayLine[] PutAwayLines { get; set; }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return this.PutAwayLines;
        }

        /// <summary>
        /// Optionally hides completed lines, then sorts by the PutAway_SortLines setting.
        /// </summary>
        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            var allItems = this.GetLines().Cast<PutAwayLine>();

            // FilterApplied comes from the UI configuration passed to the base constructor.
            if (uiConfiguration.FilterApplied)
            {
                allItems = allItems.Where(a => !a.IsCompleted());
            }

            // "LineCode" and "ItemCode" both sort by ItemCode; "LocationSequence" and any other
            // value, including an unset one, sort by the item master's receipt location sequence.
            if (DrateVex.Config.ProgramSettings.Instance.PutAway_SortLines == "LineCode")
            {
                return allItems.OrderBy(o => o.ItemCode).Cast<IPickableLine>();
            }
            else if (DrateVex.Config.ProgramSettings.Instance.PutAway_SortLines == "LocationSequence")
            {
                return allItems.OrderBy(o => o.GetItemMaster().GetReceiptLocationSequence()).Cast<IPickableLine>();
            }
            else if (DrateVex.Config.ProgramSettings.Instance.PutAway_SortLines == "ItemCode")
            {
                return allItems.OrderBy(o => o.ItemCode).Cast<IPickableLine>();

            }
            else
            {
                return allItems.OrderBy(o => o.GetItemMaster().GetReceiptLocationSequence()).Cast<IPickableLine>();
            }
        }

        /// <summary>
        /// Reads every PutAwayLine row in the data store, with no filter on OrderNumber, and keeps
        /// them as this order's lines before the base step runs.
        /// </summary>
        public override void Initialise()
        {
            PutAwayLines = DbStores.Stores[DataStore].Select<PutAwayLine>().ToArray();
            base.Initialise();
        }
    }


    /// <summary>
    /// Transfer with no predefined lines: lines exist only for items that have picks or were found
    /// by barcode, and the order never reports itself completed.
    /// </summary>
    [Entity(KeyScheme.None)]
    public class TransferPickHeader : BasePickableOrder
    {
        /// <summary>
        /// Submit success shows empty text; every other message keeps the base wording.
        /// </summary>
        public override string GetMessage(OrderMessage msg)
        {
            if (msg == OrderMessage.SubmitSuccess)
            {
                return "";
            }

            return base.GetMessage(msg);
        }

        /// <summary>
        /// Starts as an empty array, so GetLines yields nothing before Initialise; rebuilt by
        /// _UpdateLinesFromPicks and extended by FindLinesByBarcode.
        /// </summary>
        private IEnumerable<TransferLine> _lines = new TransferLine[0];

        [Field(Length = 15, AllowsNulls = false, IsPrimaryKey = true)]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Unlike the other headers this constructor takes the order number, and it turns on
        /// inventory validation of picks.
        /// </summary>
        public TransferPickHeader(string order)
            : base(
                  DbStores.DataStore.TransferDbStore, 
                  DbStores.PickStore.TransferPickStore,
                  new TransferPickUiConfiguration(), 
                  typeof(TransferPickLine))
        {
            OrderNumber = order;
            validatePicksAgainstInventory = true;
        }

        /// <summary>
        /// Always false, so a transfer is never treated as finished however many picks it holds.
        /// </summary>
        public override bool IsCompleted()
        {
            return false;
        }

        public override string GetOrderNumber()
        {
            return OrderNumber;
        }

        /// <summary>
        /// After DeletePickStore the lines are rebuilt from whatever GetPicks still returns, so
        /// lines without picks drop out.
        /// </summary>
        public override void ResetPickings()
        {
            DeletePickStore();
            this._UpdateLinesFromPicks();
        }

        /// <summary>
        /// Only checks that at least one pick exists, throwing NoItemsToTransferException
        /// otherwise; no upload happens in this override.
        /// </summary>
        public override void Submit()
        {
            if (!this.GetPicks().Any())
            {
                throw new NoItemsToTransferException();
            }
        }

        /// <summary>
        /// Rebuilds _lines from the stored picks. Existing lines whose line code matches a picked
        /// item code are kept, and a new TransferLine is made for each picked code without one.
        /// Lines with no picks are dropped. Example: picks for A and B with existing lines A and C
        /// give lines A (kept) and B (new).
        /// </summary>
        private void _UpdateLinesFromPicks()
        {
            var lines = new List<TransferLine>();

            // Distinct item codes over all picks of this order; the query is deferred, so it is
            // enumerated again in each Contains check and in Except.
            var allPickedItems = this.GetPicks().Select(p => p.ItemCode).Distinct();
            var pickedLines = _lines.Where(t => allPickedItems.Contains(t.GetLineCode()));
            // Materialises the kept lines now, before _lines is replaced at the end.
            lines.AddRange(pickedLines as TransferLine[] ?? pickedLines.ToArray());

            var orderLineCodes = lines.Select(t => t.GetLineCode());

            foreach (var lineCode in allPickedItems.Except(orderLineCodes))
            {
                // Lines made here carry only LineCode; OrderNumber stays unset, unlike lines made
                // in FindLinesByBarcode.
                var l = new TransferLine { LineCode = lineCode };

                l.SetLineOrder(this);
                lines.Add(l);
            }

            _lines = lines;
        }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return _lines.Cast<IPickableLine>();
        }

        /// <summary>
        /// Only lines with a non-zero picked quantity are listed.
        /// </summary>
        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            return this.GetLines().Where(l => l.GetQtyPicked() != 0);
        }

        /// <summary>
        /// Returns at most one line. It is the first existing line whose item master knows the
        /// barcode, or else a new line for the item found in the data store, which is also appended
        /// to _lines. An unknown barcode gives an empty list.
        /// </summary>
        public override IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
        {
            IBarcodeInfo barcodeInfo;
            var lines = new List<IPickableLine>();

            foreach (var line in this.GetLines())
            {
                if (line.GetItemMaster().ContainsBarcode(barcode, out barcodeInfo))
                {
                    lines.Add(line);
                    return lines;
                }
            }

            // No existing line matched, so the barcode is looked up in the data store's item
            // master.
            var item = ItemMaster.Find(DataStore, barcode, out barcodeInfo);
            if (item == null)
            {
                return lines;
            }

            var l = new TransferLine { OrderNumber = OrderNumber, LineCode = item.ItemCode };

            l.SetLineOrder(this);
            lines.Add(l);
            // Concat is deferred, so _lines becomes a chained query over the old sequence plus
            // this line rather than a new array.
            _lines = _lines.Concat(new[] { l });

            return lines;
        }

        /// <summary>
        /// All stored picks for this order, matched on OrderNumber in the pick store.
        /// </summary>
        internal IEnumerable<TransferPickLine> GetPicks()
        {
            return GetPickStore().Store.Select<TransferPickLine>("OrderNumber", GetOrderNumber());
        }

        /// <summary>
        /// Picks for one item of this order, filtered on both OrderNumber and ItemCode.
        /// </summary>
        internal override IEnumerable<IPick> GetItemPicks(string itemCode)
        {
            return GetPickStore().Store.Select<TransferPickLine>(new[] {
                new FilterCondition("OrderNumber", GetOrderNumber(), FilterCondition.FilterOperator.Equals),
                new FilterCondition("ItemCode", itemCode, FilterCondition.FilterOperator.Equals) }).Cast<IPick>();
        }

        /// <summary>
        /// The first stored pick, if any, sets the current location again before lines are rebuilt
        /// from the picks.
        /// </summary>
        public override void Initialise()
        {
            var pick = GetPicks().FirstOrDefault();
            if (pick != null)
            {
                SetCurrentLocation(LocationHelper.Find(pick.Warehouse, pick.Location));
            }

            _UpdateLinesFromPicks();
            base.Initialise();
        }

        /// <summary>
        /// Creates one pick for each inventory record at the current location, each on a line of
        /// its item, then rebuilds the lines by item from those picks.
        /// </summary>
        internal void CreateLocationPics()
        {
            // Inventory rows at the current warehouse and location; the current location must be
            // set, since both of its codes are read here.
            var inventories = DbStores.Stores[DataStore].Select<Inventory>(new[] {
                new FilterCondition("WarehouseCode", GetCurrentLocation().WarehouseCode, FilterCondition.FilterOperator.Equals),
                new FilterCondition("LocationCode", GetCurrentLocation().LocationCode, FilterCondition.FilterOperator.Equals) });

            // The TransferLine objects made here only create and add picks; _UpdateLinesFromPicks
            // then builds _lines from GetPicks, one line per distinct item code.
            foreach (var inventory in inventories)
            {
                var line = new TransferLine { OrderNumber = GetOrderNumber(), LineCode = inventory.ItemCode };

                line.SetLineOrder(this);
                var p = line.CreatePick(null) as TransferPickLine;

                BasePick.PopulateFromInventory(p, inventory);
                p.OrderNumber = GetOrderNumber();
                line.AddPick(p);
            }

            this._UpdateLinesFromPicks();

            // Calls base.Initialise directly, not this class's Initialise, so the current location
            // is not reset from the first pick.
            base.Initialise();
        }

        /// <summary>
        /// True when any inventory row exists at the current location, using the same filter as
        /// CreateLocationPics.
        /// </summary>
        internal bool AnyInventory()
        {
            return DbStores.Stores[DataStore].Select<Inventory>(new[] {
                new FilterCondition("WarehouseCode", GetCurrentLocation().WarehouseCode, FilterCondition.FilterOperator.Equals),
                new FilterCondition("LocationCode", GetCurrentLocation().LocationCode, FilterCondition.FilterOperator.Equals) }).Any();
        }
    }

    /// <summary>
    /// Stock count keyed by CountNo. It has no order lines of its own. GetLines returns recent
    /// count history entries, newest first, and scanned barcodes produce fresh count lines at the
    /// current location.
    /// </summary>
    [Entity(KeyScheme.None)]
    public class StocktakeHeader : BasePickableOrder
    {
        public override string GetMessage(OrderMessage msg)
        {
            switch (msg)
            {
                case OrderMessage.SubmitSuccess:
                    return "Counts submitted successfully.";

                case OrderMessage.SubmitProgress:
                    if (!this.IsCompleted())
                    {
                        return "Uploading counts.\nPlease wait...";
                    }

                    return "Uploading counts.\nPlease wait...";

                case OrderMessage.PromptBeforeSubmitIfNotCompleted:
                    return "The counts have not been submited yet. Submit it now?";

                case OrderMessage.PromptBeforeResetOrderPickings:
                    return "Reset all count?";

                case OrderMessage.PromptBeforeResetLinePickings:
                    return "Reset counts for selected item?";

                case OrderMessage.PromptBeforeExitOrderWithPicks:
                    return "You have got one or more counts, that have not been submited to server.\n\nSubmit counts now?";

                case OrderMessage.SelectALine:
                    return "Please select a count line first!";

                case OrderMessage.BarcodeNotInAOrder:
                    return "You have scanned a barcode that is not in the database.\nPlease contact administrator!";

                case OrderMessage.ValidatingBarcode:
                    return "Validating barcode.\nPlease wait...";

                case OrderMessage.InvalidBarcode:
                    return "You have scanned a barcode that is not in the database.\nPlease contact administrator!";

                case OrderMessage.LineAlreadyCompleted:
                    return "Selected line is already completed!";

                case OrderMessage.CompleteLinePrompt:
                    // Format template filled by the caller; {1} to {3} print with two decimals.
                    return "Complete {0} line?\nOrdered Qty: {1:0.00}\nPicked  Qty: {2:0.00}\nMissing Qty: {3:0.00}";

                case OrderMessage.RefreshOrderPrompt:
                    return "Referesh the current order details?";

                case OrderMessage.Carton:
                    return "Carton:";

                case OrderMessage.Location:
                    return "Loc:";

                case OrderMessage.RefreshingOrder:
                    return "Refreshing counts...";

                case OrderMessage.ScanCarton:
                    return "Scan Carton Barcode:";

                case OrderMessage.Scanlocation:
                    return "Scan Location:";
                    
                case OrderMessage.ScanItem:
                    return "Enter/Scan Item Barcode";
                    
                case OrderMessage.PromptToAllowOverpick:
                    return "You are trying to pick more than it is required.\n\r" + "\n" + "\rAccept?";
                    
                case OrderMessage.CartonDoesNotBelongToOrder:
                    return "The scanned carton number does not belong to the current order! Try refreshing the order.";
                    
                case OrderMessage.ErrorBeforeAdjustingStock:
                    return("QtyOnHand is less than PickingQty.\nPlease adjust stock and then re-enter this item again!\nInclude the just scanned item in the count!");

                case OrderMessage.ViewPickings:
                    return "View Counts";

                default:
                    return base.GetMessage(msg);
            }
        }

        [Field(AllowsNulls = false, IsPrimaryKey = true)]
        public int CountNo { get; set; }

        [Field(Length = 50, AllowsNulls = true)]
        public string CountReference { get; set; }

        [Field(Length = 50, AllowsNulls = true)]
        public string CountStatus { get; set; }

        [Field(AllowsNulls = true)]
        public DateTime? CountDate { get; set; }

        [Field(AllowsNulls = false)]
        public Double SysUniqueId { get; set; }

        /// <summary>
        /// Passes an extra history pick type to the base; counts are not validated against
        /// inventory.
        /// </summary>
        public StocktakeHeader()
            : base(
                  DbStores.DataStore.StocktakeDbStore, 
                  DbStores.PickStore.StocktakePickStore,
                  new StocktakeUiConfiguration(), 
                  typeof(StocktakePickLines),
                  typeof(StocktakePickHistory))
        {
            validatePicksAgainstInventory = false;
        }

        /// <summary>
        /// The numeric CountNo becomes the order number text, e.g. 42 gives "42".
        /// </summary>
        public override string GetOrderNumber()
        {
            return this.CountNo.ToString();
        }

        public override string GetDescription()
        {
            return this.CountReference;
        }

        public override string GetRequiredByDate()
        {
            return Util.FormatDate(CountDate);
        }

        /// <summary>
        /// Newest-first cache of at most 200 history entries; null until LoadHistory runs through
        /// Initialise.
        /// </summary>
        List<StocktakePickHistory> _pickedHistoryLines;

        /// <summary>
        /// Fetches only the last 200 history rows in store order, then sorts them by descending Id.
        /// Example: 250 rows give skip 50 and count 200; 120 rows give skip 0 and count 120.
        /// </summary>
        public void LoadHistory()
        {
            var count = GetPickStore().Store.Count<StocktakePickHistory>();
            var skip = Math.Max(0, count - 200);

            if (count > 200)
            {
                count = 200;
            }

            _pickedHistoryLines = GetPickStore().Store.Fetch<StocktakePickHistory>(count, skip).ToList();
            _pickedHistoryLines.Sort((a,b) => b.Id.CompareTo(a.Id));
        }


        /// <summary>
        /// Records a count pick in history. A scan pick matching the newest entry is merged into
        /// it: CountQty grows by the new quantity (null counts as 0), and QtyPicked and SerialNo
        /// are refreshed and saved. Otherwise a new entry is inserted in the store and at the front
        /// of the cache.
        /// </summary>
        public void AddPickToHistory(StocktakeLine line, IPick pick)
        {
            var history = new StocktakePickHistory(pick);
            
            history.SetLineOrder(this);
            if (_pickedHistoryLines.Count > 0 && pick.IsScanPick() && StocktakePickHistory.IsTheSame(_pickedHistoryLines[0], history))
            {
                _pickedHistoryLines[0].CountQty = _pickedHistoryLines[0].CountQty + (history.CountQty ?? 0);
                // QtyPicked takes the line's current GetQtyPicked value rather than this pick's
                // own quantity.
                _pickedHistoryLines[0].QtyPicked = line.GetQtyPicked();
                _pickedHistoryLines[0].SerialNo = pick.SerialNo;
                GetPickStore().Store.Update(_pickedHistoryLines[0]);
            }
            else
            {
                history.QtyPicked = line.GetQtyPicked();
                GetPickStore().Store.Insert(history);
                _pickedHistoryLines.Insert(0, history);

                // Only the cache is trimmed to 200, dropping the oldest entries; the inserted
                // store rows all remain.
                while (_pickedHistoryLines.Count > 200)
                {
                    _pickedHistoryLines.RemoveAt(_pickedHistoryLines.Count - 1);
                }
            }
        }



        /// <summary>
        /// A null or empty item code clears all history, otherwise only that item's rows;
        /// Initialise then reloads the cache from the store.
        /// </summary>
        internal void ResetItemHistory(string itemCode)
        {
            if (string.IsNullOrEmpty(itemCode))
            {
                GetPickStore().Store.Delete<StocktakePickHistory>();
            }
            else
            {
                GetPickStore().Store.Delete<StocktakePickHistory>("ItemCode", itemCode);
            }

            Initialise();
        }

        public override void ResetPickings()
        {
            base.ResetPickings();
        }

        /// <summary>
        /// History entries stand in as the lines, newest first.
        /// </summary>
        public override IEnumerable<IPickableLine> GetLines()
        {
            return _pickedHistoryLines.Cast<IPickableLine>();
        }


        public override void Initialise()
        {
            LoadHistory();
            base.Initialise();
        }

        /// <summary>
        /// Returns one new StocktakeLine for a known barcode or an empty array for an unknown one;
        /// the line is not added to any collection here.
        /// </summary>
        public override IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
        {
            IBarcodeInfo barcodeInfo;
            var item = FindItemByBarcode(barcode, out barcodeInfo);

            if (item == null)
            {
                return new StocktakeLine[0];
            }

            // A fresh line at the current location, if any: with Stocktake_Location <DEFAULT>
            // none is chosen.
            var l = new StocktakeLine
                    {
                        WarehouseCode = GetCurrentLocation()?.WarehouseCode, LocationCode = GetCurrentLocation()?.LocationCode
                    };

            l.SetLineOrder(this);
            l.SetItemMaster(item);
            l.ItemCode = item.ItemCode;
            // Barcode details, when found, supply the count unit, batch, expiry, colour, grade,
            // size and revision; without them the item's own unit is used and the rest stay null.
            l.CountUnit = barcodeInfo == null ? item.ItemUnit : barcodeInfo.ItemUnit;
            l.BatchNo = barcodeInfo == null ? null : barcodeInfo.BatchNo;
            l.ExpiryDate = barcodeInfo == null ? (DateTime?)null : barcodeInfo.ExpiryDate;
            l.ItemColour = barcodeInfo == null ? null : barcodeInfo.ItemColour;
            l.ItemGrade = barcodeInfo == null ? null : barcodeInfo.ItemGrade;
            l.ItemSize = barcodeInfo == null ? null : barcodeInfo.ItemSize;
            l.RevisionNo = barcodeInfo == null ? null : barcodeInfo.RevisionNo;

            return new[] { l };
        }

        internal void SelectLocation()
        {
            // The chosen location becomes current, so later lines from FindLinesByBarcode take its
            // codes.
            var location = LocationHelper.SelectLocation("Select Stocktake Location");
            SetCurrentLocation(location);
        }

        public override void OnCustomDrawItem(System.Windows.Forms.ListViewItem i, System.Drawing.Graphics graphics,
            System.Drawing.RectangleF rectItem, System.Windows.Forms.CustomListView.ListViewItemStates states)
        {
            // Draws the order as three text rows: "Stock Count" with the number, the
            // CountReference, and the formatted CountDate.
            ThreeLinesItemRenderer.Instance.Draw(new[] { "Stock Count " + GetOrderNumber(), GetDescription(), GetRequiredByDate() }, i,
                graphics, rectItem,
                states);
        }
    }

    /// <summary>
    /// Replenishment order whose lines are all ReplenishLine rows in its data store, listed by
    /// Level and then Loc1.
    /// </summary>
    [Entity(KeyScheme.None)]
    public class ReplenishHeader : BasePickableOrder
    {
        public override string GetMessage(OrderMessage msg)
        {
            switch (msg)
            {
                case OrderMessage.SubmitSuccess:
                    return "";

                default:
                    return base.GetMessage(msg);
            }
        }

        [Field(Length = 15, AllowsNulls = false, IsPrimaryKey = true)]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Null until Initialise loads it.
        /// </summary>
        ReplenishLine [] lines;
		
        public LocationMaster ReplenishmentLocation { get; private set; }

        /// <summary>
        /// No packing; picks are validated against inventory.
        /// </summary>
        public ReplenishHeader()
            : base(
                  DbStores.DataStore.ReplenishDbStore, 
                  DbStores.PickStore.ReplenishPickStore,
                  new ReplenishUIConfiguration(), 
                  typeof(TransferPickLine))
        {
            needsPacking = false;
            validatePicksAgainstInventory = true;
            // An empty or missing Replenish_Location setting leaves the location null; otherwise
            // the setting is decoded into a LocationMaster.
            ReplenishmentLocation = String.IsNullOrEmpty(DrateVex.Config.ProgramSettings.Instance.Replenish_Location) ? null : LocationMaster.Decode(DrateVex.Config.ProgramSettings.Instance.Replenish_Location);
        }

        public override void Initialise()
        {
            lines = DbStores.Stores[DataStore].Select<ReplenishLine>().ToArray();
            base.Initialise();
        }

        public override string GetDescription()
        {
            return "";
        }

        public override string GetRequiredByDate()
        {
            return "";
        }

        public override string GetOrderNumber()
        {
            return this.OrderNumber;
        }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return lines;
        }

        /// <summary>
        /// Hides completed lines when the UI filter is on, then orders by Level and, within equal
        /// levels, by Loc1.
        /// </summary>
        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            var allItems = this.GetLines().Cast<ReplenishLine>();

            if (uiConfiguration.FilterApplied)
            {
                allItems = allItems.Where(a => !a.IsCompleted());
            }

            return allItems.OrderBy(o => o.Level).ThenBy(o => o.Loc1).Cast<IPickableLine>();
        }
    }

    /// <summary>
    /// Delivery of replenished stock under a fixed order number; lines are built from inventory,
    /// one per item code.
    /// </summary>
    public class ReplenishDeliveryHeader : BasePickableOrder
    {
        public override string GetMessage(OrderMessage msg)
        {
            switch (msg)
            {
                case OrderMessage.SubmitSuccess:
                    return "";

                case OrderMessage.UploadOnAddPick:
                    return "";

                case OrderMessage.ListCompletedEmpty:
                    return "All items delivered.";

                default:
                    return base.GetMessage(msg);
            }
        }

        public override string GetOrderNumber()
        {
            return "ReplenishmentDelivery";
        }

        public LocationMaster ReplenishmentLocation { get; private set; }

        /// <summary>
        /// Raised first in Initialise, with this header, before the inventory rows are read from
        /// the data store.
        /// </summary>
        public event Action<ReplenishDeliveryHeader> OnLoadInventoryData;

        /// <summary>
        /// Optional check on a location code; with no handler attached, ConfirmLocation accepts any
        /// code.
        /// </summary>
        public event Func<string, bool> OnConfirmLocation;

        IEnumerable<ReplenishDeliveryLine> _lines = new ReplenishDeliveryLine[0];

        public ReplenishDeliveryHeader()
            : base(
                DbStores.DataStore.ReplenishDbDeliveryStore, 
                DbStores.PickStore.ReplenishDeliveryStore,
                new RepelenishDeliverUIConfig(),
                typeof(TransferPickLine))
        {
            validatePicksAgainstInventory = true;
            ReplenishmentLocation = String.IsNullOrEmpty(DrateVex.Config.ProgramSettings.Instance.Replenish_Location) ? null : LocationMaster.Decode(DrateVex.Config.ProgramSettings.Instance.Replenish_Location);
        }

        public override void Initialise()
        {
            OnLoadInventoryData(this);
            // Groups all inventory rows by ItemCode, one line per group; example: three rows for
            // item A and one for B give two lines.
            var inventories = DbStores.Stores[DataStore].Select<Inventory>().GroupBy(t => t.ItemCode);
            _lines = inventories.Select(t => new ReplenishDeliveryLine(t.ToArray())).ToArray();
            foreach (var l in _lines)
            {
                // Each line is linked back to this header after the whole array is built.
                l.SetLineOrder(this);
            }
        }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return _lines.Cast<IPickableLine>();
        }

        internal bool ConfirmLocation(string locationCode)
        {
            return OnConfirmLocation == null || OnConfirmLocation(locationCode);
        }

        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            return GetLines();
        }

        /// <summary>
        /// Left empty, so submitting does nothing at this level.
        /// </summary>
        public override void Submit()
        {
        }
    }
}
