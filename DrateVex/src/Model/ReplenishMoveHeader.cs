/*
 * Models a standing replenish-return move as a pickable order with the fixed number
 * "REPLENISH-RETURN". Its lines live in an in-memory list backed by the stock-adjust data store
 * and the replenish-return pick store. It is never completed, resetting does nothing, it has picks
 * as soon as any line exists, and a barcode never matches an existing line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrateVex.Model
{
    class ReplenishMoveHeader : BasePickableOrder
    {
        internal ReplenishMoveHeader()
            : base(	DbStores.DataStore.StockAdjustDbStore, 
					DbStores.PickStore.ReplenishReturnPickStore, 
					new ReplenishMoveUiConfiguration(), 
					new Type[] { typeof(TransferPickLine) })
        {
            ReplenishMoveLine = new List<ReplenishMoveLine>();
            validatePicksAgainstInventory = true;
        }

        public override string GetOrderNumber()
        {
            return "REPLENISH-RETURN";
        }

        internal List<ReplenishMoveLine> ReplenishMoveLine { get; private set; }
        
        public override IEnumerable<IPickableLine> GetLines()
        {
            return ReplenishMoveLine.Cast<IPickableLine>();
        }

        public override bool IsCompleted() { return false; }
        public override void ResetPickings() { }

        public override bool HasPicks()
        {
            // Counts lines, not picks, so one line with no picks still lets OnBeforeSubmit pass.
            return ReplenishMoveLine.Count > 0;
        }

        public override IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
        {
			// An empty result means a scanned barcode never selects an existing line.
			return new ReplenishMoveLine[0];
		}

		public override ItemMaster FindItemByBarcode(string barcode, out IBarcodeInfo bi)
        {
			// Fetch the barcode's data from the server before looking it up locally
			DataComms.DataComms.Instance.GetData(DataStore, barcode);

			return base.FindItemByBarcode(barcode, out bi);
        }
    }
}
