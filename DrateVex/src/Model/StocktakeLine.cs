/*
 * Represents one item line of a stocktake count and turns scans into StocktakePickLines picks that
 * are merged by attributes. Both CreatePick overloads store the count number as the order number,
 * apply the default quantity and location settings, and fall back to the order's current location
 * when none was assigned; the parameterless one also copies the line's batch, expiry and other
 * attributes and leaves the serial empty. AddPick folds a pick into an existing one with matching
 * attributes and unit, and records history on the StocktakeHeader in either case. Picks are loaded
 * by item code, so lines that share an item code read the same picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DrateVex.Config;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
	[Entity(KeyScheme.None)]
	public class StocktakeLine : BasePickableLine<StocktakePickLines>
	{
		[Field(AllowsNulls = false)]
		public int    CountNo     { get; set; }
		
		[Field(Length = 50, AllowsNulls = true)]
		public string ItemCode    { get; set; }

		[Field(Length = 20, AllowsNulls = true)]
		public string WarehouseCode { get; set; }
		
		[Field(Length = 20, AllowsNulls = true)]
		public string LocationCode  { get; set; }
		

		[Field(Length = 15, AllowsNulls = true)]
		public string CountUnit    { get; set; }
		
		[Field(AllowsNulls = true)]
		public double? SystemQty   { get; set; }
		
		[Field(AllowsNulls = true)]
		public double? CountQty   { get; set; }

		[Field(Length = 30, AllowsNulls = true)]
		public string  SerialNo    { get; set; }

		[Field(AllowsNulls = true)]
		public DateTime? ExpiryDate  { get; set; }

		[Field(Length = 20, AllowsNulls = true)]
		public string BatchNo      { get; set; }

		[Field(Length = 10, AllowsNulls = true)]
		public string RevisionNo   { get; set; }

		[Field(Length = 20, AllowsNulls = true)]
		public string ItemGrade    { get; set; }

		[Field(Length = 20, AllowsNulls = true)]
		public string ItemColour   { get; set; }

		[Field(Length = 20, AllowsNulls = true)]
		public string ItemSize     { get; set; }
		
		public override string GetLineCode()
		{
			return ItemCode;
		}

		public override LineType GetLineType()
		{
			return LineType.Item;
		}

		public override string GetLineDescription()
		{
			return GetItemMaster().ItemDescription;
		}
		
		public override double GetQtyRequired()
		{
			// Returns -1 instead of a target quantity.
			return -1;
		}
		
		protected override IEnumerable<IPick> _loadPicks()
		{
			// Filters the order's pick store by item code only, not by warehouse or location.
			return GetLineOrder().GetPickStore().Store.Select<StocktakePickLines>("ItemCode", GetLineCode()).Cast<IPick>();
		}
		
		private bool IsSamePick(StocktakePickLines t)
		{
			if (t.Warehouse != WarehouseCode) return false;
			if (t.Location  != LocationCode)  return false;
			
			return true;
		}
		
		public override IPick CreatePick(IBarcodeInfo bi)
		{
			var sPick = (StocktakePickLines) base.CreatePick(bi);

			// CountNo is stored as text in OrderNumber.
			sPick.OrderNumber = CountNo.ToString();
			sPick.AssignQty(this, ProgramSettings.Instance.Stocktake_DefaultQty);
			sPick.AssignLocation(this, ProgramSettings.Instance.Stocktake_Location);

			// If the location is still empty after the setting is applied, it falls back to the
			// order's current warehouse and location.
			if (string.IsNullOrEmpty(sPick.Location))
			{
				sPick.Location  = GetLineOrder().GetCurrentLocation().LocationCode;
				sPick.Warehouse = GetLineOrder().GetCurrentLocation().WarehouseCode;
			}

			return sPick;
		}

		public override void ResetPickings()
		{
			// Clears the base pickings, then has the header drop this item's history.
			base.ResetPickings();
			
			((StocktakeHeader) GetLineOrder()).ResetItemHistory(GetLineCode());
		}

		public override IPick CreatePick()
		{
			// Passes a null barcode to the base factory, so every attribute below comes from the
			// line rather than from a scan.
			var sPick = (StocktakePickLines) base.CreatePick(null);

			sPick.OrderNumber = CountNo.ToString();
			sPick.AssignQty(this, ProgramSettings.Instance.Stocktake_DefaultQty);
			sPick.AssignLocation(this, ProgramSettings.Instance.Stocktake_Location);

			if (string.IsNullOrEmpty(sPick.Location))
			{
				sPick.Location  = GetLineOrder().GetCurrentLocation().LocationCode;
				sPick.Warehouse = GetLineOrder().GetCurrentLocation().WarehouseCode;
			}

			sPick.BatchNo      = BatchNo;
			sPick.ExpiryDate   = ExpiryDate;
			sPick.ItemColour   = ItemColour;
			sPick.ItemGrade    = ItemGrade;
			sPick.ItemSize     = ItemSize;
			sPick.ItemUnit     = CountUnit;
			sPick.RevisionNo   = RevisionNo;
			// The serial is cleared rather than copied from the line.
			sPick.SerialNo     = null;

			return sPick;
		}
		
		public override void IsValidPick(IPick pick)
		{
			// Expiry and batch checks are skipped when the order's UI configuration says the
			// server handles them.
			ItemMaster.ValidationOption options = ItemMaster.ValidationOption.None;
			
			if (GetLineOrder().GetUiConfiguration().ItemExpiryHandledByServer)
			{
				options |= ItemMaster.ValidationOption.IgnoreItemExpiry;
			}

			if (GetLineOrder().GetUiConfiguration().ItemBatchHandledByServer)
			{
				options |= ItemMaster.ValidationOption.IgnoreItemBatch;
			}
			
			GetItemMaster().ValidatePick(pick, options);

			// For serial-tracked items, a serial already present on any of this line's picks is
			// rejected.
			if (GetItemMaster().SerialTracked != 0)
			{
				if (GetPicks().Where(t => t.SerialNo == pick.SerialNo).FirstOrDefault() != null)
				{
					throw new SerialNumberAlreadyPickedException();
				}
			}
			
			// A quantity that adjusts to zero raises NeedMoreDataException listing "Quantity" as
			// the needed field.
			if (GetItemMaster().AdjustNumber(pick.Qty) == 0)
			{
				NeedMoreDataException ex = new NeedMoreDataException();
				
				ex.NeededFields.Add("Quantity");
				
				throw ex;
			}
		}

		public override void AddPick(IPick pick)
		{
			// Merges into an existing pick with the same attributes and unit instead of adding a
			// row; history is recorded in both paths.
			foreach (var p in GetPicks()) // find a pick with the same batch, serial, expiry
			{
				// Example: an existing pick of 3 EA with the same attributes plus a new 2 EA
				// becomes 5 EA and is saved with UpdatePick, while the history receives the
				// incoming pick of 2.
				if (BasePick.IsTheSame(p, pick) && p.ItemUnit == pick.ItemUnit)
				{
					p.Qty += pick.Qty;
					UpdatePick(p);
					((StocktakeHeader) GetLineOrder()).AddPickToHistory(this, pick);
					return;
				}
			}
			
			base.AddPick(pick);
			((StocktakeHeader) GetLineOrder()).AddPickToHistory(this, pick);
		}

		public override string GetSummaryMsg()
		{
			// Shows the counted quantity in the item unit next to the item master's quantity on
			// hand.
			return string.Format("Counted(Item): {0:0.##} {1} QoH: {2:0.##}", GetQtyPicked(), GetItemMaster().ItemUnit, GetItemMaster().OnHandQty);
		}
	}
}
