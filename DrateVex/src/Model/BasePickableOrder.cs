/*
 * Models an order being picked on the device. Concrete orders supply the order number and lines,
 * and this base class supplies the shared behaviour: list drawing, user-facing message text,
 * barcode and carton checks, and pick queries over the lines. Submit runs in three steps: it
 * checks that something was picked, sends the pick store through DataComms, then clears the line
 * picks and deletes the local pick store. Download and Initialise must run in that order, because
 * Initialise fills references from the data store and then links every line back to this order.
 */
using DrateVex.DataComms;
using OpenNETCF.ORM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static System.Windows.Forms.CustomListView;

namespace DrateVex.Model
{
	/// <summary>
	/// Its state is the two store keys, the UI configuration passed in, and the current carton and
	/// location chosen while picking.
	/// </summary>
	public abstract class BasePickableOrder : IOrderMessages, IPickableOrder, IListViewDrawItem
	{
		#region Variables
		/// <summary>
		/// Key of the data store that holds order, item and carton data; it is used as an index
		/// into DbStores.Stores.
		/// </summary>
		protected DbStores.DataStore DataStore;
		/// <summary>
		/// Key of the pick store; GetPickStore combines it with the order number and pick types to
		/// build the store that Submit sends and deletes.
		/// </summary>
		protected DbStores.PickStore PickStore;
		protected BaseUiConfiguration uiConfiguration;

		protected bool needsPacking;

		protected bool validatePicksAgainstInventory;

		/// <summary>
		/// Current carton as the user entered it; it is only set through SetCurrentCarton, which
		/// may reject it.
		/// </summary>
		protected string carton;
		protected LocationMaster location;
		/// <summary>
		/// Stays null until LoadCartons fills it for a delivery.
		/// </summary>
		protected Carton[] cartons;
		/// <summary>
		/// Pick record types handed to PickStoreFactory.Create whenever the pick store is built.
		/// </summary>
		protected Type[] _pickTypes;
		#endregion

		/// <summary>
		/// Sets the defaults subclasses may override: no packing needed and picks checked against
		/// inventory.
		/// </summary>
		protected BasePickableOrder(DbStores.DataStore ds, DbStores.PickStore ps, BaseUiConfiguration uiConfig, params Type[] PickTypes)
		{
			uiConfiguration = uiConfig;
			DataStore = ds;
			PickStore = ps;

			needsPacking = false;
			validatePicksAgainstInventory = true;

			_pickTypes = PickTypes;

		}

		public abstract string GetOrderNumber();
		public abstract IEnumerable<IPickableLine> GetLines();

		#region IPickable Interface

		public virtual void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, System.Windows.Forms.CustomListView.ListViewItemStates states)
		{
			// Supplies the three text rows for the list renderer: order number, description and
			// required-by date.
			string[] items = { GetOrderNumber(), GetDescription(), GetRequiredByDate() };
			// always use default renderer, here
			BaseRenderer<ThreeLinesItemRenderer>.Instance.Draw(items, i, graphics, rectItem, states);
		}

		#endregion

		#region IOrderMessages Interface

		/// <summary>
		/// Maps each message key to its display text; keys with no case return an empty string, so
		/// subclasses can override this to change or add messages.
		/// </summary>
		public virtual string GetMessage(OrderMessage msg)
		{
			switch (msg)
			{
				case OrderMessage.SubmitSuccess: return "Order submitted successfully. Please select a new order.";
				// The progress text depends on whether every line is already completed when the
				// submit starts.
				case OrderMessage.SubmitProgress:
					if (!IsCompleted())
					{
						return "Uploading pickings.\nPlease wait...";
					}
					return "Order Completed!\nUploading pickings.\nPlease wait...";
				case OrderMessage.PromptBeforeSubmitIfNotCompleted: return "The order has not been completed yet. Are you sure you would like to submit it?";
				case OrderMessage.PromptBeforeResetOrderPickings: return "Reset all order pickings?";
				case OrderMessage.PromptBeforeResetLinePickings: return "Reset picking for the selected line?";
				case OrderMessage.PromptBeforeExitOrderWithPicks: return "You have got one or more picks, that have not been submited to server.\n\nSubmit picks now?";
				case OrderMessage.SelectALine: return "Please select a line first!";
				case OrderMessage.BarcodeNotInAOrder: return "You are trying to pick something that is not ordered.\nPlease check the order.";
				case OrderMessage.ValidatingBarcode: return "Validating barcode.\nPlease wait...";
				case OrderMessage.InvalidBarcode: return "You have scanned a barcode that is not in the database.\nPlease contact administrator!";
				case OrderMessage.LineAlreadyCompleted: return "Selected line is already completed!";
				// Format string with four placeholders: line, ordered, picked and missing
				// quantity, each shown with two decimals.
				case OrderMessage.CompleteLinePrompt: return "Complete {0} line?\nOrdered Qty: {1:0.00}\nPicked  Qty: {2:0.00}\nMissing Qty: {3:0.00}";
				case OrderMessage.RefreshOrderPrompt: return "Referesh the current order details?";
				case OrderMessage.Carton: return "Carton:";
				case OrderMessage.Location: return "Loc:";
				case OrderMessage.RefreshingOrder: return "Refreshing order...";
				case OrderMessage.ScanCarton: return "Scan Carton Barcode:";
				case OrderMessage.Scanlocation: return "Scan Location:";
				case OrderMessage.ScanItem: return "Enter/Scan Item Barcode";
				case OrderMessage.PromptToAllowOverpick: return "You are trying to pick more than it is required.\n\r\n\rAccept?";
				case OrderMessage.CartonDoesNotBelongToOrder: return "The scanned carton number does not belong to the current order! Try refreshing the order.";
				case OrderMessage.ErrorBeforeAdjustingStock: return "QtyOnHand is less than PickingQty.\n" +
																	"Please adjust stock and then re-enter this item again!\n" +
																	"Include the just scanned item in the count!";

				case OrderMessage.ViewInventory: return "View Inventory";
				case OrderMessage.ViewPickings: return "View Pickings";
				case OrderMessage.SelectLocation: return "Select Location";
				case OrderMessage.SelectSize: return "Select Size";
				case OrderMessage.SelectColour: return "Select Colour";
				case OrderMessage.SelectGrade: return "Select Grade";
				case OrderMessage.SelectRevision: return "Select Revision";

				case OrderMessage.SelectBatch: return "Select Batch";
				case OrderMessage.SelectUnitOfMeasure: return "Select Unit Of Measure";
				case OrderMessage.SelectExpiryDate: return "Enter expiry date:";

				case OrderMessage.Error_UnrecognisedBarcodeForSelectedLine: return "Unrecognised barcode for the selected line.";

				default: return "";
			}
		}

		#endregion

		public virtual string GetDescription() { return "NotImplemented!"; }
		public virtual string GetRequiredByDate() { return "NotImplemented!"; }
		public virtual string GetNotes() { return null; }

		public bool ValidatePicksAgainstInventory()
		{
			return validatePicksAgainstInventory;
		}

		public BaseUiConfiguration GetUiConfiguration()
		{
			return uiConfiguration;
		}

		public virtual IEnumerable<IPickableLine> GetFilteredLines()
		{
			return GetLines();
		}

		public LocationMaster GetCurrentLocation()
		{
			return location;
		}

		public void SetCurrentLocation(LocationMaster loc)
		{
			location = loc;
		}

		public virtual bool IsOrderBarcode(string barcode)
		{
			// Only the scanned value is trimmed; both sides are upper-cased, so "ab12 " matches
			// order "AB12".
			return barcode.ToUpper().Trim() == GetOrderNumber().ToUpper();
		}

		public virtual void Initialise()
		{
			// References are filled from the data store before the lines are walked below.
			DbStores.Stores[DataStore].FillReferences(this);

			// Tell lines who owns them - needed to determine the ItemProperties to be validated against
			foreach (IPickableLine line in GetLines())
			{
				line.SetLineOrder(this);
			}
		}

		protected virtual void OnBeforeSubmit()
		{
			// Throwing here stops Submit before anything is sent or reset.
			if (!HasPicks())
			{
				throw new NothingToSubmitException();
			}
		}

		public virtual void Submit()
		{
			OnBeforeSubmit();
			// If sending throws, OnAfterSubmit never runs, so the local picks and the pick store
			// are kept for another attempt.
			SendPickings();
			OnAfterSubmit();
		}

		protected virtual void OnAfterSubmit()
		{
			// Line picks are cleared first, then the stored picks are deleted, so the order can be
			// picked again from a clean state.
			ResetPickings();
			DeletePickStore();
		}

		public virtual ItemMaster FindItemByBarcode(string barcode, out IBarcodeInfo bi)
		{
			return ItemMaster.Find(DataStore, barcode, out bi);
		}

		public virtual ItemMaster LoadItem(string itemCode)
		{
			return ItemMaster.Load(DataStore, itemCode);
		}

		internal virtual IPickStore GetPickStore()
		{
			return PickStoreFactory.Create(PickStore, GetOrderNumber(), _pickTypes);
		}

		internal virtual void DeletePickStore()
		{
			IPickStore ps = GetPickStore();
			ps.Delete();
		}

		internal void SendPickings()
		{
			// The pick store key's name is passed as text along with the order number; the last
			// two arguments are null.
			DataComms.DataComms.Instance.SendPickings(GetPickStore(), PickStore.ToString(), GetOrderNumber(), null, null);
		}

		public virtual void IsValidPick(IPick p)
		{
		}

		public virtual bool HasPicks()
		{
			// True when at least one line has a pick; an order with no lines gives false.
			return (from l in GetLines()
					where l.GetPicks().Count() > 0
					select l).Any();
		}

		public virtual bool IsCompleted()
		{
			// True when no line is incomplete, so an order with no lines counts as completed.
			return (from l in GetLines()
					where l.IsCompleted() == false
					select l).Any() == false;
		}

		/// <summary>
		/// Returns a list with all line picks that are for the itemCode
		/// </summary>
		/// <param name="itemCode">Item to be tested against.</param>
		/// <returns>List of picks for the specified itemCode</returns>
		internal virtual IEnumerable<IPick> GetItemPicks(string itemCode)
		{
			// Picks from every line whose code equals itemCode are merged, so two lines for one
			// item give a single combined list.
			List<IPick> l = new List<IPick>();

			var picksPerLine = from i in GetLines()
					where i.GetLineCode() == itemCode
					select i.GetPicks();

			foreach (IEnumerable<IPick> linePicks in picksPerLine)
			{
				l.AddRange(linePicks);
			}

			return l;
		}

		public virtual void ResetPickings()
		{
			foreach (IPickableLine line in GetLines())
			{
				line.ResetPickings();
			}
		}

		public virtual IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
		{
			IBarcodeInfo info;
			// The query is deferred and runs against the lines only when the result is enumerated;
			// the barcode info from ContainsBarcode is discarded.
			return from l in GetLines()
				   where l.GetItemMaster().ContainsBarcode(barcode, out info)
				   select l;
		}

		internal int GetTotalItemCount()
		{
			// The sum is cast to int, so a fractional total such as 4.25 becomes 4.
			return (int)GetLines().Sum(l => l.GetQtyRequired());
		}

		internal virtual bool HasSerial(string itemCode, string serial)
		{
			// Checks the serial across all picks of the item on every matching line, not just the
			// selected line.
			return GetItemPicks(itemCode).Where(i => i.SerialNo == serial).Select(i => i.SerialNo).Any();
		}

		public bool NeedsPacking()
		{
			return needsPacking;
		}

		protected void LoadCartons(string deliveryId)
		{
			// Keeps only the cartons whose DeliveryNo equals deliveryId; SetCurrentCarton relies
			// on this array when carton validation is on.
			cartons = DbStores.Stores[DataStore].Select<Carton>("DeliveryNo", deliveryId).ToArray();
		}

		public virtual IEnumerable<Carton> GetCartons()
		{
			return cartons;
		}

		public virtual string GetCurrentCarton()
		{
			return carton;
		}

		public virtual void SetCurrentCarton(string value)
		{
			// The value is parsed even when cartons are not validated.
			int c = Carton.Parse(value);
			if (!uiConfiguration.ValidateCartons)
			{
				carton = value;
			}
			else
			{
				// A carton is accepted only if a loaded carton has the parsed ID; otherwise the
				// order-mismatch message is thrown.
				if (cartons.Any(i => i.ID == c))
				{
					carton = value;
				}
				else
				{
					throw new Exception(GetMessage(OrderMessage.CartonDoesNotBelongToOrder));
				}
			}
		}

		# region DataComms & OrderDownload Methods
		public void Download(string orderNumber)
		{
			DataComms.DataComms.Instance.GetData(DataStore, orderNumber);
		}

		public T[] LoadOrders<T>() where T : new()
		{
			return DbStores.Stores[DataStore].Select<T>(false).ToArray();
		}

		public void DeleteOrder<T>(T obj, string param) where T : new()
		{
			// Deletes from the data store of obj, not of this order, using param as the key.
			DbStores.Stores[(obj as BasePickableOrder).DataStore].Delete<T>(param);
		}

		public void DeleteOrder<T>(T obj) where T : new()
		{
			// Uses this order's number as the delete key.
			this.DeleteOrder<T>(obj, this.GetOrderNumber());
		}
		#endregion

		internal void RefreshDataStore()
		{
			// Downloads again before Initialise, so references and line owners are rebuilt from
			// the new data.
			Download(GetOrderNumber());
			Initialise();
		}

	}

	static class PickableOrderExtensions
	{
		internal static IPickStore GetPickStore(this IPickableOrder order)
		{
			// Exposes the internal GetPickStore through the interface; an IPickableOrder that is
			// not a BasePickableOrder throws InvalidCastException on the cast.
			return ((BasePickableOrder)order).GetPickStore();
		}
	}
}
