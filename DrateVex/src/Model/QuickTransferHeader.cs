/*
 * Models an ad hoc transfer order with no stored lines: it starts empty and grows a
 * QuickTransferLine for each new item scanned. FindLinesByBarcode first matches the barcode
 * against lines already added, then falls back to looking the item up in the data store and
 * appending a fresh line bound to this order. Picks live in the transfer pick store keyed by
 * OrderNumber, and Initialise restores the current location from the first saved pick before base
 * initialisation. The order never reports completion, and resetting it deletes the whole pick
 * store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.ORM;
namespace DrateVex.Model
{
	///<summary>
	/// code = Transfer
	///</summary>
	[Entity(KeyScheme.None)]
	public class QuickTransferHeader : BasePickableOrder
	{
		///<summary>
		/// cod = Transfer
		///</summary>
		[Field(Length=15, AllowsNulls=false, IsPrimaryKey=true)]
		public string OrderNumber { get; set; }
            
		/// <summary>
		/// Item passed in at construction, held for internal callers.
		/// </summary>
		internal ItemMaster Item { get; private set; }
		/// <summary>
		/// Starts as an empty array so GetLines works before any scan; each new line is appended
		/// with Concat.
		/// </summary>
		private IEnumerable<QuickTransferLine> _lines = new QuickTransferLine[0];
		public QuickTransferHeader(string order, ItemMaster item, LocationMaster sourceLocation) : 
				base(DbStores.DataStore.TransferDbStore, 
				     DbStores.PickStore.TransferPickStore,
				     new QuickTransferUiConfiguration(),
				     typeof(TransferPickLine))
		{
			OrderNumber = order;
			Item = item;
			// Turns on inventory checking of picks for this order; the source location then
			// becomes the current location.
			validatePicksAgainstInventory = true;
			SetCurrentLocation(sourceLocation);
		}
		
		public override bool IsCompleted()
		{
			// Always false, so the order is never treated as finished by its own state.
			return false;
		}

		public override string GetOrderNumber()
		{
			return OrderNumber;
		}

		public override void ResetPickings()
		{
			// Clears picks by deleting the pick store as a whole rather than line by line.
			DeletePickStore();
		}

		public override IEnumerable<IPickableLine> GetLines()
		{
			return _lines.Cast<IPickableLine>();
		}

		public override IEnumerable<IPickableLine> GetFilteredLines()
		{
			// Only lines with a nonzero picked quantity pass, so freshly added unpicked lines are
			// hidden.
			return GetLines().Where(l => l.GetQtyPicked() != 0);
		}

		public override IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
		{
			IBarcodeInfo bi;
			var   result = new List<IPickableLine>();
			
			foreach (var l in GetLines())
			{
				if (l.GetItemMaster().ContainsBarcode(barcode, out bi))
				{
					result.Add(l);
					return result;   // this version stop after match on one item is found
				}
			}
			// No existing line matched, so the barcode is resolved against the item master; an
			// unknown barcode returns an empty list.
			ItemMaster item = ItemMaster.Find(DataStore, barcode, out bi);
			if (item == null) return result;
			
			QuickTransferLine newLine = new QuickTransferLine() 
			{
				OrderNumber = OrderNumber,
				LineCode = item.ItemCode
			};
			// Binds the new line to this order before it is returned, so it can reach the order's
			// stores.
			newLine.SetLineOrder(this);
			result.Add(newLine);
			_lines = _lines.Concat(new[] {newLine});
			return result;
		}
		
		public override bool HasPicks()
		{
			return GetPicks().Any();
		}
		
		internal IEnumerable<TransferPickLine> GetPicks()
		{
			return GetPickStore().Store.Select<TransferPickLine>("OrderNumber", GetOrderNumber());
		}
		
		internal override IEnumerable<IPick> GetItemPicks(string itemCode)
		{
			return GetPickStore().Store.Select<TransferPickLine>(new[] {new FilterCondition("OrderNumber", GetOrderNumber(), FilterCondition.FilterOperator.Equals), 
																		new FilterCondition("ItemCode", itemCode, FilterCondition.FilterOperator.Equals)}).Cast<IPick>();
		}

		public override void Initialise()
		{
			// Only the first stored pick is consulted; with no picks, the location set in the
			// constructor stays.
			TransferPickLine pick = GetPicks().FirstOrDefault();
			
			if (pick != null)
			{
				SetCurrentLocation(LocationHelper.Find(pick.Warehouse, pick.Location));
			}
			
			base.Initialise();
		}
		
		internal bool AnyInventory()
		{
			// True when the data store holds any Inventory row at the current warehouse and
			// location.
			return DbStores.Stores[DataStore].Select<Inventory>(new[] {new FilterCondition("WarehouseCode", GetCurrentLocation().WarehouseCode, FilterCondition.FilterOperator.Equals),
																	   new FilterCondition("LocationCode", GetCurrentLocation().LocationCode, FilterCondition.FilterOperator.Equals)}).Any();
		}
	}
}
