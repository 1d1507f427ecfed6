/*
 * Models a consolidation order stored through the OpenNETCF ORM. The header loads its lines with
 * FillReferences in Initialise, lists them ordered by the sequence of each line's next pick
 * location, and deletes its own row after submit. Each line turns a scanned barcode into a pick
 * whose quantity and source location default from program settings, whose destination is copied
 * from the header, and whose quantity is converted to the line's unit. Inventory and candidate
 * pick locations leave out the destination location code, and the computed pick locations are
 * cached until a pick is added.
 */
using OpenNETCF.ORM;

namespace DrateVex.Model
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Linq;
	using DrateVex.Config;

	[Entity(KeyScheme.None)]
	public class ConsolidationHeader : BasePickableOrder
	{
		public LocationMaster DestinationLocation { get; set; }

		public ConsolidationHeader()
			: base(DbStores.DataStore.ConsolidationDbStore, DbStores.PickStore.ConsolidationPickStore, new ConsolidationUiConfiguration(), typeof(ConsolidationPickLine))
		{
			// Whether picks are checked against inventory is read from program settings once, at
			// construction.
			this.validatePicksAgainstInventory = DrateVex.Config.ProgramSettings.Instance.Consolidation_ValidatePicksAgainstInventory;
		}

		// Primary Key(s)
		[Field(Length = 15, AllowsNulls = false, IsPrimaryKey = true)]
		public string OrderNumber { get; set; }

		// Foreign Keys
		[Reference(typeof(ConsolidationLines), "OrderNumber", ReferenceType = ReferenceType.OneToMany)]
		internal ConsolidationLines[] ConsolidationLines { get; set; }

		// Convenience Methods
		public override string GetOrderNumber()
			{ return this.OrderNumber; }

		protected override void OnAfterSubmit()
		{
			base.OnAfterSubmit();

			// The base submit step runs first; the header row is then deleted by order number from
			// this order's data store.
			DbStores.Stores[DataStore].Delete<ConsolidationHeader>(this.OrderNumber);
		}

		public override IEnumerable<IPickableLine> GetLines()
			{ return this.ConsolidationLines; }

		public override IEnumerable<IPickableLine> GetFilteredLines()
		{
			IEnumerable<ConsolidationLines> lines = GetLines().Cast<ConsolidationLines>();

			// With the filter on, completed lines are hidden; either way lines sort by next pick
			// location sequence, so lines with no pick location come last.
			if (uiConfiguration.FilterApplied)
				lines = lines.Where(l => !l.IsCompleted());

			return lines.OrderBy(l => l.GetNextPickLocationSequence()).Cast<IPickableLine>();
		}

		public override void Initialise()
		{
			// References are filled first so ConsolidationLines is loaded before the base
			// initialisation runs.
			DbStores.Stores[DataStore].FillReferences(this);
			base.Initialise();
		}
	}

	[Entity(KeyScheme.None)]
	public class ConsolidationLines : BasePickableLine<ConsolidationPickLine>, IListViewDrawItem
	{
		/// <summary>
		/// Cache behind PickLocations; null means the next read recomputes it.
		/// </summary>
		IEnumerable<ItemMaster.InventorySummary> _picklocations;

		// Foreign Keys
		[Field(Length = 15, AllowsNulls = true)]
		public string OrderNumber { get; set; }
		[Field(Length = 50, AllowsNulls = true)]
		public string LineCode { get; set; }
		[Field(Length = 100, AllowsNulls = true)]
		public string LineDescription { get; set; }
		[Field(Length = 15, AllowsNulls = true)]
		public string LineUnit { get; set; }
		[Field(AllowsNulls = true)]
		public double RequiredQty { get; set; }
		[Field(AllowsNulls = false)]
		public double StagingQty { get; set; }
		[Field(AllowsNulls = false)]
		public double Zone1Qty { get; set; }
		[Field(AllowsNulls = false)]
		public double Zone2Qty { get; set; }
		[Field(AllowsNulls = false)]
		public double Zone3Qty { get; set; }


		public override string GetLineCode()
			{ return LineCode; }

		public override LineType GetLineType()
			{ return LineType.Item; }

		public override string GetLineDescription()
			{ return LineDescription; }

		public override double GetQtyRequired()
			{ return RequiredQty; }

		protected override IEnumerable<IPick> _loadPicks()
		{
			// Loads the stored picks whose order number and item code match this line.
			return this.GetPickStore().Store.Select<ConsolidationPickLine>(new FilterCondition[] {
									   new FilterCondition("OrderNumber", this.OrderNumber, FilterCondition.FilterOperator.Equals),
									   new FilterCondition("ItemCode", GetLineCode(), FilterCondition.FilterOperator.Equals) }, false).Cast<IPick>();
		}

		public override void AddPick(IPick pick)
		{
			ConsolidationPickLine p = pick as ConsolidationPickLine;

			// The pick quantity is converted to the line's unit, then passed through the item
			// master's number adjustment, and the pick is tagged with that unit.
			p.Qty = this.GetItemMaster().AdjustNumber(this.GetItemMaster().GetUnitQty(LineUnit, p));
			p.ItemUnit = LineUnit;

			base.AddPick(pick);
			// Clearing the cache makes the next read of PickLocations recompute availability with
			// the new pick included.
			PickLocations = null;
		}

		public override IPick CreatePick(IBarcodeInfo bi)
		{
			ConsolidationPickLine p =  base.CreatePick(bi) as ConsolidationPickLine;

			// Default quantity and source location come from settings; the destination lines below
			// dereference the header's DestinationLocation, so it has to be set before picks are
			// created.
			p.AssignQty(this, ProgramSettings.Instance.Consolidation_DefaultQty);
			p.AssignLocation(this, DrateVex.Config.ProgramSettings.Instance.Consolidation_Src_Location);

			p.DestinationLocation = (GetLineOrder() as ConsolidationHeader).DestinationLocation.LocationCode;
			p.DestinationWarehouse = (GetLineOrder() as ConsolidationHeader).DestinationLocation.WarehouseCode;

			return  p;
		}

		public override IEnumerable<string> GetExpiryDates()
			{ return GetInventory().OrderBy(n => n.ExpiryDate.Value).Select(n => n.ExpiryDate.Value.ToString("dd.MM.yyyy")).Distinct(); }

		public override IEnumerable<string> GetColours()
			{ return GetInventory().Select(n => n.ItemColour).Distinct(); }

		public override IEnumerable<string> GetSizes()
			{ return GetInventory().Select(n => n.ItemSize).Distinct(); }

		public override IEnumerable<string> GetGrades()
			{ return GetInventory().Select(n => n.ItemGrade).Distinct(); }

		public override IEnumerable<string> GetRevisions()
			{ return GetInventory().Select(n => n.RevisionNo).Distinct(); }

		public override IEnumerable<string> GetBatches()
			{ return GetInventory().Select(n => n.BatchNo).Distinct(); }

		/// <summary>
		/// Leaves out inventory whose location code equals the destination's location code; the
		/// warehouse code is not compared.
		/// </summary>
		public override IEnumerable<Inventory> GetInventory()
			{ return GetItemMaster().ItemInventory.Where(n => n.LocationCode != (GetLineOrder() as ConsolidationHeader).DestinationLocation.LocationCode); }

		/// <summary>
		/// The cached locations are sorted by sequence, so the first is the lowest; with none
		/// available, int.MaxValue sends the line to the end.
		/// </summary>
		internal int GetNextPickLocationSequence()
		{
			if(PickLocations.Any())
				return PickLocations.First().GetLocationSequence();
			return int.MaxValue;
		}

		internal IEnumerable<ItemMaster.InventorySummary> PickLocations
		{
			get
			{
				// Built once from the current picks and inventory, without the destination
				// location, ordered by sequence and materialised with ToArray so later reads reuse
				// the array.
				if (_picklocations == null)
					_picklocations = GetItemMaster().GetAvailableLocationsForPicking(GetPicks(), GetInventory())
					    .Where(l => !(l.LocationCode == (GetLineOrder() as ConsolidationHeader).DestinationLocation.LocationCode))
						.OrderBy(l => l.GetLocationSequence())
						.ToArray();
				return _picklocations;
			}
			set { _picklocations = value; }
		}

		public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
			{ ConsolidationItemRenderer.Instance.Draw(GetData(), i, graphics, rectItem, states); }

		private string[] GetData()
		{
			string res = "";
			// One "code (qty)" entry per pick location with up to two decimals, each ended by
			// "\n\r"; location A-01 holding 3.5 gives "A-01 (3.5)".
			foreach (var pickLocation in PickLocations) { res += string.Format("{0} ({1:0.##})\n\r", pickLocation.LocationCode, pickLocation.Qty); }

			// Rows are code, remaining, picked over required, and the location list; required 10
			// with 3.25 picked gives "6.75" and "3.25/10".
			return new string[] {
                LineCode,
                string.Format("{0:0.##}", this.GetQtyRequired() - this.GetQtyPicked()),
				string.Format("{0:0.##}/{1:0.##}", Math.Round(this.GetQtyPicked(),2), Math.Round(this.GetQtyRequired(),2)),
                res
			};
		}
	}
}
