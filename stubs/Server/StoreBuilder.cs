// Stands in for the warehouse server's downloads: fills a new store file (GetData) with the rows of
// the master database that the client code of that store reads, filtered by the argument.
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Model;
using OpenNETCF.ORM;

namespace DrateVexServer
{
    class StoreBuilder
    {
        const string Open = "Open";
        static readonly Type[] ItemTables =
        {
            typeof(ItemUnits), typeof(ItemBarCodes), typeof(ItemBatches), typeof(ItemColours), typeof(ItemGrades), typeof(ItemSizes),
            typeof(ItemRevisions), typeof(ItemLevelCodes), typeof(ItemPackSizes), typeof(ItemDimensions), typeof(LastBatchExpiryValues)
        };

        readonly ModelDataStore _m;
        readonly ModelDataStore _t;
        readonly HashSet<string> _items = new HashSet<string>();

        internal StoreBuilder(ModelDataStore master, ModelDataStore target)
        {
            _m = master;
            _t = target;
        }

        internal void Build(DbStores.DataStore store, string arg)
        {
            switch (store)
            {
                case DbStores.DataStore.GeneralDbStore:
                    Copy<ResourceMaster>();
                    Copy<LocationMaster>();
                    break;
                case DbStores.DataStore.StockAdjustDbStore:
                case DbStores.DataStore.ReplenishReturnDbStore:
                    ItemByBarcode(arg);
                    break;
                case DbStores.DataStore.ReceiveDbStore:
                    foreach (var h in Orders<PurchaseHeader>(arg, h => h.OrderStatus == Open))
                    {
                        Items(Copy<PurchaseLines>(F("OrderNumber", h.OrderNumber)).Select(l => l.LineCode));
                        Copy<PurchaseAllocations>(F("OrderNumber", h.OrderNumber));
                    }
                    break;
                case DbStores.DataStore.PutAwayDbStore:
                    // One header per location holding put-away work (receiving bay or pallet).
                    var work = _m.Select<PutAwayLine>(false).Where(l => l.InventoryQty > 0 && (string.IsNullOrEmpty(arg) || l.LocationCode == arg)).ToList();
                    foreach (var location in work.Select(l => l.LocationCode).Distinct())
                        _t.Insert(new PutAwayHeader { OrderNumber = location });
                    work.ForEach(_t.Insert);
                    Items(work.Select(l => l.ItemCode));
                    break;
                case DbStores.DataStore.DispatchDbStore:
                    foreach (var h in Orders<SalesDeliveryHeader>(arg, h => h.DeliveryStatus == Open))
                    {
                        var lines = Copy<SalesDelLines>(l => l.RemainingQty > 0, F("DeliveryNo", h.DeliveryNo));
                        foreach (var l in lines)
                            Copy<LineCategory>(F("LineId", l.SysUniqueId));
                        Copy<Carton>(F("DeliveryNo", h.DeliveryNo));
                        Items(lines.Select(l => l.LineCode));
                    }
                    break;
                case DbStores.DataStore.ScanPackDbStore:
                    foreach (var h in Orders<ScanPackHeader>(arg, h => h.DeliveryStatus == Open))
                    {
                        var lines = Copy<ScanPackLine>(F("DeliveryNo", h.DeliveryNo));
                        foreach (var l in lines)
                            Copy<LineCategory>(F("LineId", l.SysUniqueId));
                        Copy<Carton>(F("DeliveryNo", h.DeliveryNo));
                        Items(lines.Select(l => l.LineCode));
                    }
                    break;
                case DbStores.DataStore.ConsolidationDbStore:
                    // The model has no header status: an order with no line left to move is done.
                    foreach (var h in Orders<ConsolidationHeader>(arg, h => _m.Select<ConsolidationLines>("OrderNumber", h.OrderNumber, false).Any(l => l.RequiredQty > 0)))
                        Items(Copy<ConsolidationLines>(l => l.RequiredQty > 0, F("OrderNumber", h.OrderNumber)).Select(l => l.LineCode));
                    break;
                case DbStores.DataStore.TransferDbStore:
                    // A Warehouse:Location gives the items stocked there, anything else is an item barcode.
                    if (arg != null && arg.Contains(":"))
                        Items(Stock(arg).Select(i => i.ItemCode));
                    else
                        ItemByBarcode(arg);
                    break;
                case DbStores.DataStore.StocktakeDbStore:
                    foreach (var h in Orders<StocktakeHeader>(arg, h => h.CountStatus == Open))
                        Copy<StocktakeLine>(F("CountNo", h.CountNo));
                    Items(_m.Select<ItemMaster>(false).Select(i => i.ItemCode));
                    break;
                case DbStores.DataStore.JobDbStore:
                    foreach (var h in Orders<JobHeader>(arg, h => h.OrderStatus == Open))
                    {
                        Items(Copy<JobLines>(F("OrderNumber", h.OrderNumber)).Select(l => l.LineCode));
                        Copy<JobTasks>(F("OrderNumber", h.OrderNumber));
                        Copy<JobLinesActuals>(F("OrderNumber", h.OrderNumber));
                    }
                    // Every item too: a scanned item that no line has becomes a new job line.
                    Items(_m.Select<ItemMaster>(false).Select(i => i.ItemCode));
                    Copy<DescriptorMaster>();
                    Copy<LabourMaster>();
                    break;
                case DbStores.DataStore.ReplenishDbStore:
                    Replenish();
                    break;
                case DbStores.DataStore.ReplenishDbDeliveryStore:
                    // Only the stock now at the replenishment location (the argument).
                    if (!string.IsNullOrEmpty(arg))
                    {
                        var stock = Stock(arg);
                        Items(stock.Select(i => i.ItemCode), false);
                        stock.ForEach(_t.Insert);
                    }
                    break;
            }
        }

        static FilterCondition F(string field, object value)
        {
            return new FilterCondition(field, value);
        }

        List<T> Copy<T>(params FilterCondition[] filters)
        {
            return Copy<T>(r => true, filters);
        }

        List<T> Copy<T>(Func<T, bool> keep, params FilterCondition[] filters)
        {
            var rows = _m.Select<T>(filters, false).Where(keep).ToList();
            foreach (var r in rows)
                _t.Insert(r);
            return rows;
        }

        /// <summary>The open orders, or the one whose GetOrderNumber() is arg.</summary>
        List<T> Orders<T>(string arg, Func<T, bool> open) where T : BasePickableOrder
        {
            return Copy<T>(h => open(h) && (string.IsNullOrEmpty(arg) || h.GetOrderNumber() == arg));
        }

        /// <summary>Stock rows at a Warehouse:Location.</summary>
        List<Inventory> Stock(string location)
        {
            var l = LocationMaster.Decode(location);
            return _m.Select<Inventory>("LocationCode", l.LocationCode, false)
                .Where(i => i.InventoryQty > 0 && string.Equals(i.WarehouseCode, l.WarehouseCode, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        void ItemByBarcode(string barcode)
        {
            var item = Master.FindItem(_m, barcode);
            if (item != null)
                Items(new[] { item.ItemCode });
        }

        /// <summary>Each item with its child tables and (unless told not to) all its stock.</summary>
        void Items(IEnumerable<string> codes, bool inventory = true)
        {
            foreach (var code in codes.Where(c => c != null && _items.Add(c)).ToList())
            {
                var f = F("ItemCode", code);
                Copy<ItemMaster>(f);
                foreach (var type in ItemTables)
                {
                    foreach (var r in Master.Rows(_m, type, f))
                        _t.Insert(r);
                }
                if (inventory)
                    Copy<Inventory>(i => i.InventoryQty > 0, f);
            }
        }

        /// <summary>
        /// One header and a line per replenish level (seeded ReplenishLine: Item, Level, AlertLevel)
        /// whose pick-face stock is at or below its alert level, with the two largest other sources.
        /// </summary>
        void Replenish()
        {
            _t.Insert(new ReplenishHeader { OrderNumber = "REPLENISH" });
            var staging = DrateVex.Config.ProgramSettings.Instance.Replenish_Location;
            foreach (var r in _m.Select<ReplenishLine>(false))
            {
                var item = Master.Item(_m, r.Item);
                var stock = _m.Select<Inventory>("ItemCode", r.Item, false).Where(i => i.InventoryQty > 0).ToList();
                var face = stock.Where(i => i.LocationCode == item.DefaultIssueLocation).ToList();
                r.SOH_Total = stock.Sum(i => i.InventoryQty);
                r.SOH_Default = face.Sum(i => i.InventoryQty);
                if (r.SOH_Default > r.AlertLevel)
                    continue;
                var sources = stock.Except(face).Where(i => i.GetLocation().Encode() != staging).OrderByDescending(i => i.InventoryQty).ToList();
                r.Loc1 = sources.FirstOrDefault()?.LocationCode;
                r.Loc1_Qty = sources.FirstOrDefault()?.InventoryQty;
                r.Loc1_Date = sources.FirstOrDefault()?.ExpiryDate;
                r.Loc2 = sources.Skip(1).FirstOrDefault()?.LocationCode;
                r.Loc2_Qty = sources.Skip(1).FirstOrDefault()?.InventoryQty;
                r.Loc2_Date = sources.Skip(1).FirstOrDefault()?.ExpiryDate;
                _t.Insert(r);
                Items(new[] { r.Item });
            }
        }
    }
}
