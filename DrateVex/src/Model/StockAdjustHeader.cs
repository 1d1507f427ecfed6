/*
 * Order type for one ad-hoc stock adjustment, bound to the stock-adjust data store, the
 * stock-adjust pick store and its own UI configuration. It has no order number, never reports
 * completion, and has no pickings to reset; the caller adds its lines directly. Barcode search
 * never matches existing lines, so scans go through FindItemByBarcode, which first asks DataComms
 * for data on the barcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrateVex.Model
{
    class StockAdjustHeader : BasePickableOrder
    {
        internal StockAdjustHeader()
            : base(
            DbStores.DataStore.StockAdjustDbStore,
            DbStores.PickStore.StockAdjustStore,
            new StockAdjustUiConfiguration(),
            new Type[] { typeof(StockAdjust.StockAdjustPick) })
        {
            StockAdjustLine = new List<StockAdjustLine>();
        }

        public override string GetOrderNumber() => "";
        internal List<StockAdjustLine> StockAdjustLine { get; private set; }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return StockAdjustLine.Cast<IPickableLine>();
        }

        public override bool IsCompleted() => false;

        public override void ResetPickings()
        {
        }

        /// <summary>
        /// True once any line has been added, whatever its pick quantities.
        /// </summary>
        public override bool HasPicks() => StockAdjustLine.Count > 0;

        public override IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
        {
            return new StockAdjustLine[] {};
        }

        public override ItemMaster FindItemByBarcode(string barcode, out IBarcodeInfo bi)
        {
            // GetData runs before the base search, so the base lookup sees whatever that call has
            // loaded into DataStore.
            global::DrateVex.DataComms.DataComms.Instance.GetData(DataStore, barcode);
            return base.FindItemByBarcode(barcode, out bi);
        }
    }
}
