// Stands in for the warehouse server's UpdatePickings: applies an uploaded pick-store file to the
// master database, one handler per DbStores.PickStore reference.
using System;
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
    }
}
