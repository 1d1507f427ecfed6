// Stands in for the warehouse server's UpdatePickings: applies an uploaded pick-store file to the
// master database, one handler per DbStores.PickStore reference.
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Model;
using DrateVex.StockAdjust;

namespace DrateVexServer
{
    static class Pickings
    {
        internal static void Apply(ModelDataStore m, ModelDataStore picks, string reference, string order)
        {
            switch (reference)
            {
                case "StockAdjustStore":
                    StockAdjust(m, picks);
                    break;
                case "PurchasePickStore":
                    Purchase(m, picks, order);
                    break;
                case "PutAwayPickStore":
                    PutAway(m, picks);
                    break;
                case "DispatchPickStore":
                    Dispatch(m, picks, order);
                    break;
                case "ScanPackPickStore":
                    ScanPack(m, picks, order);
                    break;
                case "ConsolidationPickStore":
                    Consolidation(m, picks, order);
                    break;
                case "TransferPickStore":
                    // A location transfer's file also holds its pick and put rows; the moves are the
                    // TRANSACTION_RESULT rows (a quick transfer sends only one such row).
                    Moves(m, picks.Select<TransferPickLine>("OrderNumber", "TRANSACTION_RESULT", false));
                    break;
                case "ReplenishPickStore":
                case "ReplenishDeliveryStore":
                case "ReplenishReturnPickStore":
                    Moves(m, picks.Select<TransferPickLine>(false));
                    break;
                case "StocktakePickStore":
                    Stocktake(m, picks, int.Parse(order));
                    break;
                case "JobPickStore":
                    Job(m, picks, order);
                    break;
                default:
                    throw new Exception("Unknown pick store " + reference);
            }
        }

        /// <summary>Qty is in base units and signed; the last batch/expiry entered is kept per item.</summary>
        static void StockAdjust(ModelDataStore m, ModelDataStore picks)
        {
            foreach (var p in picks.Select<StockAdjustPick>(false))
            {
                Master.Adjust(m, Master.At(p), p.Qty);
                if (p.BatchNo != null || p.ExpiryDate != null)
                    Master.Replace(m, "ItemCode", p.ItemCode, new[] { new LastBatchExpiryValues { ItemCode = p.ItemCode, BatchNo = p.BatchNo, ExpiryDate = p.ExpiryDate } });
            }
        }

        /// <summary>
        /// Receipts against the PO lines (by LineNumber, Qty in the line unit) go into stock; stock
        /// received into a RECEIVING location or onto a pallet (a location not in LocationMaster)
        /// becomes put-away work. The PO closes when nothing remains.
        /// </summary>
        static void Purchase(ModelDataStore m, ModelDataStore picks, string order)
        {
            var header = m.Select<PurchaseHeader>("OrderNumber", order, false).FirstOrDefault() ?? throw new Exception("Unknown purchase order " + order);
            var lines = m.Select<PurchaseLines>("OrderNumber", order, false).ToList();
            var nextId = m.Select<PutAwayLine>(false).Select(l => l.SysUniqueId).DefaultIfEmpty().Max() + 1;
            foreach (var p in picks.Select<ReceivalPickLines>(false))
            {
                var line = lines.FirstOrDefault(l => (l.LineNumber ?? 0) == p.LineNumber) ?? throw new Exception($"{order} has no line {p.LineNumber}");
                line.RemainingQty = (line.RemainingQty ?? 0) - p.Qty;
                line.TotalReceiptQty = (line.TotalReceiptQty ?? 0) + p.Qty;
                var stock = Master.At(p);
                var qty = Master.BaseQty(m, p);
                Master.Adjust(m, stock, qty);
                var location = m.Select<LocationMaster>("LocationCode", p.Location, false).FirstOrDefault();
                if (location == null || location.LocationGroup == "RECEIVING")
                {
                    m.Insert(new PutAwayLine
                    {
                        SysUniqueId = nextId++, ItemCode = p.ItemCode, LineNumber = p.LineNumber, WarehouseCode = p.Warehouse, LocationCode = p.Location,
                        InventoryUnit = Master.Item(m, p.ItemCode).ItemUnit, InventoryQty = qty, SerialNo = stock.SerialNo, ExpiryDate = stock.ExpiryDate,
                        BatchNo = stock.BatchNo, RevisionNo = stock.RevisionNo, ItemGrade = stock.ItemGrade, ItemColour = stock.ItemColour, ItemSize = stock.ItemSize
                    });
                }
            }
            Master.Replace(m, "OrderNumber", order, lines);
            if (lines.All(l => !(l.RemainingQty > 0)))
            {
                header.OrderStatus = "Closed";
                m.Update(header);
            }
        }

        /// <summary>Each pick (HeaderId = PutAwayLine.SysUniqueId, Qty in its InventoryUnit) moves stock to its destination.</summary>
        static void PutAway(ModelDataStore m, ModelDataStore picks)
        {
            var lines = m.Select<PutAwayLine>(false).ToList();
            foreach (var p in picks.Select<TransferPickLine>(false))
            {
                var line = lines.FirstOrDefault(l => l.SysUniqueId == p.HeaderId) ?? throw new Exception("Unknown put-away line " + p.HeaderId);
                Master.Move(m, Master.At(p), Master.BaseQty(m, p), p.DestinationWarehouse, p.DestinationLocation);
                line.InventoryQty -= p.Qty;
            }
            m.Delete<PutAwayLine>();
            foreach (var l in lines.Where(l => l.InventoryQty > 1e-9))
                m.Insert(l);
        }

        /// <summary>
        /// Picks (HeaderId = SalesDelLines.SysUniqueId, Qty in the line unit) are delivered on
        /// their line and taken from stock at their location; a 0 pick closes its line short. The
        /// delivery is picked when no line remains. Each pick is kept (DispatchPickLines, with its
        /// carton).
        /// </summary>
        static void Dispatch(ModelDataStore m, ModelDataStore picks, string order)
        {
            SalesDeliveryHeader.ParseFullOrderName(order, out _, out var deliveryNo);
            var header = m.Select<SalesDeliveryHeader>("DeliveryNo", deliveryNo, false).FirstOrDefault() ?? throw new Exception("Unknown delivery " + order);
            var lines = m.Select<SalesDelLines>("DeliveryNo", deliveryNo, false).ToList();
            foreach (var p in picks.Select<DispatchPickLines>(false))
            {
                var line = lines.FirstOrDefault(l => l.SysUniqueId == p.HeaderId) ?? throw new Exception($"{order} has no line {p.HeaderId}");
                line.DeliveryQty = (line.DeliveryQty ?? 0) + p.Qty;
                line.RemainingQty = p.Qty == 0 ? 0 : Math.Max(0, (line.RemainingQty ?? 0) - p.Qty);
                Master.Move(m, Master.At(p), Master.BaseQty(m, p), null, null);
                m.Insert(p);
                header.PickedBy = p.Employee;
            }
            Master.Replace(m, "DeliveryNo", deliveryNo, lines);
            if (lines.All(l => !(l.RemainingQty > 0)))
            {
                header.DeliveryStatus = header.PickedStatus = "Picked";
                header.PickedDateAndTime = DateTime.Now;
                m.Update(header);
            }
        }

        /// <summary>
        /// Packs (LineSysId = ScanPackLine.SysUniqueId, Qty in the line unit) add to the line's
        /// DeliveryQty and lower its RequiredQty (the quantity still to pack; a 0 pack closes the
        /// line) and take stock from the item's default issue location (packs carry no location).
        /// The delivery is packed when nothing remains. Each pack is kept (ScanPackPickLines).
        /// </summary>
        static void ScanPack(ModelDataStore m, ModelDataStore picks, string order)
        {
            SalesDeliveryHeader.ParseFullOrderName(order, out _, out var deliveryNo);
            var header = m.Select<ScanPackHeader>("DeliveryNo", deliveryNo, false).FirstOrDefault() ?? throw new Exception("Unknown delivery " + order);
            var lines = m.Select<ScanPackLine>("DeliveryNo", deliveryNo, false).ToList();
            foreach (var p in picks.Select<ScanPackPickLines>(false))
            {
                var line = lines.FirstOrDefault(l => l.SysUniqueId == p.LineSysId) ?? throw new Exception($"{order} has no line {p.LineSysId}");
                line.DeliveryQty = (line.DeliveryQty ?? 0) + p.Qty;
                line.RequiredQty = p.Qty == 0 ? 0 : Math.Max(0, line.RequiredQty - p.Qty);
                var item = Master.Item(m, p.ItemCode);
                Master.Move(m, Master.At(Master.At(p), item.DefaultIssueWhouse, item.DefaultIssueLocation), Master.BaseQty(m, p), null, null);
                m.Insert(p);
                header.PackedBy = p.Employee;
            }
            Master.Replace(m, "DeliveryNo", deliveryNo, lines);
            if (lines.All(l => !(l.RequiredQty > 0)))
            {
                header.DeliveryStatus = header.PackedStatus = "Packed";
                header.PackedDateAndTime = DateTime.Now;
                m.Update(header);
            }
        }

        /// <summary>
        /// Picks (Qty in the line unit) move stock from their location to their destination and
        /// move that quantity from the item's line's RequiredQty to its StagingQty.
        /// </summary>
        static void Consolidation(ModelDataStore m, ModelDataStore picks, string order)
        {
            var lines = m.Select<ConsolidationLines>("OrderNumber", order, false).ToList();
            foreach (var p in picks.Select<ConsolidationPickLine>(false))
            {
                var line = lines.FirstOrDefault(l => l.LineCode == p.ItemCode) ?? throw new Exception($"{order} has no line for {p.ItemCode}");
                line.RequiredQty -= p.Qty;
                line.StagingQty += p.Qty;
                Master.Move(m, Master.At(p), Master.BaseQty(m, p), p.DestinationWarehouse, p.DestinationLocation);
            }
            Master.Replace(m, "OrderNumber", order, lines);
        }

        /// <summary>Each row moves Qty (its ItemUnit) from Warehouse:Location to its destination and is kept (TransferPickLine).</summary>
        static void Moves(ModelDataStore m, IEnumerable<TransferPickLine> rows)
        {
            foreach (var p in rows)
            {
                Master.Move(m, Master.At(p), Master.BaseQty(m, p), p.DestinationWarehouse, p.DestinationLocation);
                m.Insert(p);
            }
        }

        /// <summary>
        /// Counts add to the count's StocktakeLine rows, one per item, location and attributes
        /// (CountQty in the item's base unit). The count number is the order: the rows carry 0.
        /// </summary>
        static void Stocktake(ModelDataStore m, ModelDataStore picks, int countNo)
        {
            var counts = m.Select<StocktakeLine>("CountNo", countNo, false).ToList();
            foreach (var p in picks.Select<StocktakePickLines>(false))
            {
                var k = Master.At(p);
                var c = counts.FirstOrDefault(l => l.ItemCode == k.ItemCode && l.WarehouseCode == k.WarehouseCode && l.LocationCode == k.LocationCode
                    && l.SerialNo == k.SerialNo && l.ExpiryDate == k.ExpiryDate && l.BatchNo == k.BatchNo && l.RevisionNo == k.RevisionNo
                    && l.ItemGrade == k.ItemGrade && l.ItemColour == k.ItemColour && l.ItemSize == k.ItemSize);
                if (c == null)
                {
                    counts.Add(c = new StocktakeLine
                    {
                        CountNo = countNo, ItemCode = k.ItemCode, WarehouseCode = k.WarehouseCode, LocationCode = k.LocationCode, CountUnit = Master.Item(m, k.ItemCode).ItemUnit,
                        SerialNo = k.SerialNo, ExpiryDate = k.ExpiryDate, BatchNo = k.BatchNo, RevisionNo = k.RevisionNo, ItemGrade = k.ItemGrade, ItemColour = k.ItemColour, ItemSize = k.ItemSize
                    });
                }
                c.CountQty = (c.CountQty ?? 0) + Master.BaseQty(m, p);
            }
            Master.Replace(m, "CountNo", countNo, counts);
        }

        /// <summary>
        /// Issues (HeaderId = JobLines.SysUniqueId, Qty in the line unit) add to the line's
        /// TotalIssuedQty and lower its RemainingQty (a 0 issue completes the line); an issue for
        /// a line made on the device (unknown HeaderId) first adds that line with a new server id.
        /// Item lines take stock from the issue location. Each issue is kept (JobPickLines).
        /// </summary>
        static void Job(ModelDataStore m, ModelDataStore picks, string order)
        {
            var header = m.Select<JobHeader>("OrderNumber", order, false).FirstOrDefault() ?? throw new Exception("Unknown job " + order);
            var lines = m.Select<JobLines>("OrderNumber", order, false).ToList();
            var nextId = Math.Max(m.Select<JobLines>(false).Select(l => l.SysUniqueId).DefaultIfEmpty().Max(), 1e9) + 1;
            var made = new Dictionary<double, JobLines>();
            foreach (var p in picks.Select<JobPickLines>(false))
            {
                if (!made.TryGetValue(p.HeaderId, out var line) && (line = lines.FirstOrDefault(l => l.SysUniqueId == p.HeaderId)) == null)
                {
                    lines.Add(made[p.HeaderId] = line = new JobLines
                    {
                        OrderNumber = order, LineStatus = "Open", LineNumber = p.LineNumber, CodeType = p.ItemType, LineCode = p.ItemCode, LineDescription = p.ItemDescription,
                        LineUnit = p.ItemUnit, OrderQty = 0, RemainingQty = 0, TotalIssuedQty = 0, TaskSequence = p.TaskSequence, TaskName = p.TaskName,
                        HeaderSysUniqueId = header.SysUniqueId, SysUniqueId = nextId++
                    });
                }
                line.TotalIssuedQty = (line.TotalIssuedQty ?? 0) + p.Qty;
                line.RemainingQty = p.Qty == 0 ? 0 : Math.Max(0, (line.RemainingQty ?? 0) - p.Qty);
                if (LineTypeHelper.Parse(p.ItemType) == LineType.Item)
                    Master.Move(m, Master.At(p), Master.BaseQty(m, p), null, null);
                m.Insert(p);
            }
            Master.Replace(m, "OrderNumber", order, lines);
        }
    }
}
