/*
 * Represents one item line of a put-away, stored as a keyless ORM entity, and turns scanned
 * barcodes into TransferPickLine picks. CreatePick copies the line's item attributes onto a new
 * pick and stamps it with SysUniqueId as HeaderId, which is the same key _loadPicks filters on to
 * read the line's picks back. AddPick then treats the scanned location as the destination, resets
 * the source to the line's own warehouse and location, and converts the quantity into
 * InventoryUnit before handing over to the base class. Required quantity comes from InventoryQty,
 * and the list view draws each line as three text rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrateVex.Config;
using OpenNETCF.ORM;
namespace DrateVex.Model
{
	///<summary>
	/// Put away line
	///</summary>
	[Entity(KeyScheme.None)]
	public class PutAwayLine : BasePickableLine<TransferPickLine>, IListViewDrawItem
	{
		///<summary>
		/// Sys. U. I. Id.
		///</summary>
		[Field(AllowsNulls=false)]
		public double SysUniqueId { get; set; }

		///<summary>
		/// Code
		///</summary>
		[Field(Length=50, AllowsNulls=true)]
		public string ItemCode { get; set; }
		
		///<summary>
		/// Line No.
		///</summary>
		[Field(AllowsNulls=true)]
		public double LineNumber { get; set; }

		///<summary>
		/// Warehouse Code
		///</summary>
		[Field(Length=20, AllowsNulls=true)]
		public string WarehouseCode { get; set; }

		///<summary>
		/// Location Code
		///</summary>
		[Field(Length=20, AllowsNulls=true)]
		public string LocationCode { get; set; }
		

		///<summary>
		/// Inventory Unit
		///</summary>
		[Field(Length=15, AllowsNulls=true)]
		public string InventoryUnit { get; set; }

		///<summary>
		/// Inventory Qty
		///</summary>
		[Field(AllowsNulls=true)]
		public double? InventoryQty { get; set; }

		///<summary>
		/// Serial No.
		///</summary>
		[Field(Length=30, AllowsNulls=true)]
		public string SerialNo { get; set; }

		///<summary>
		/// Expiry Date
		///</summary>
		[Field(AllowsNulls=true)]
		public DateTime? ExpiryDate  { get; set; }

		///<summary>
		/// Batch No.
		///</summary>
		[Field(Length=20, AllowsNulls=true)]
		public string BatchNo { get; set; }

		///<summary>
		/// ItemRevisionNo
		///</summary>
		[Field(Length=10, AllowsNulls=true)]
		public string RevisionNo { get; set; }

		///<summary>
		/// ItemGrade
		///</summary>
		[Field(Length=20, AllowsNulls=true)]
		public string ItemGrade { get; set; }

		///<summary>
		/// ItemColour
		///</summary>
		[Field(Length=20, AllowsNulls=true)]
		public string ItemColour { get; set; }

		///<summary>
		/// ItemSize
		///</summary>
		[Field(Length=20, AllowsNulls=true)]
		public string ItemSize { get; set; }	
		
		/// <summary>
		/// Draws the row with the shared three-line renderer, feeding it the strings built by
		/// GetData.
		/// </summary>
		public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
		{
			BaseRenderer<ThreeLinesItemRenderer>.Instance.Draw(GetData(), i, graphics, rectItem, states); // default config
		}

		/// <summary>
		/// Builds the three display rows; for code ABC with 2 picked of 5 required in unit EA they
		/// read "#ABC ", " : " plus the item description, and "2 EA out of 5", where 0.## drops
		/// trailing zeros so 2.5 stays "2.5".
		/// </summary>
		private string[] GetData()
		{
			string line1 = string.Format("#{0} ", GetLineCode());
			string line2 = " : " + GetLineDescription();
			
			string line3 = string.Format("{0:0.##} {1} out of {2:0.##}", GetQtyPicked(), GetLineUnit(), GetQtyRequired());
			
			return new string[] {line1, line2, line3};
		}
		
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
			// The description comes from the item master rather than from a stored column.
			return GetItemMaster().ItemDescription;
		}

		public override double GetQtyRequired()
		{
			// A null InventoryQty counts as zero required, and the value is passed through the
			// item master's AdjustNumber before use.
			return GetItemMaster().AdjustNumber(InventoryQty??0);
		}

		protected override IEnumerable<IPick> _loadPicks()
		{
			// Reads picks from the pick store whose HeaderId equals this line's SysUniqueId, which
			// is the value CreatePick stamps on each new pick.
			return GetPickStore().Store.Select<TransferPickLine>(new[] {new FilterCondition("HeaderId", SysUniqueId, FilterCondition.FilterOperator.Equals)}, false).Cast<IPick>();
		}

		public override void AddPick(IPick pick)
		{
			// The cast throws InvalidCastException if a pick of another type is passed in.
			TransferPickLine p = (TransferPickLine) pick;
			
			// The scanned location is saved as the destination before the source fields are
			// overwritten; doing these steps in the other order would lose it.
			p.DestinationLocation = p.Location;
			p.DestinationWarehouse = p.Warehouse;
			
			p.Warehouse = WarehouseCode; // auto populate this instead
			p.Location  = LocationCode; // auto populate this instead
			
			// Re-expresses the pick's quantity in InventoryUnit through the item master and
			// adjusts it; ItemUnit is set right after so quantity and unit agree.
			p.Qty = GetItemMaster().AdjustNumber(GetItemMaster().GetUnitQty(InventoryUnit, p));

			p.ItemUnit = InventoryUnit;
			
			base.AddPick(pick);
		}
		
		
		public override IPick CreatePick(IBarcodeInfo bi)
		{
			// Starts from the base pick for the barcode, then overlays the line's identity and
			// attributes so the pick is tied to this line.
			TransferPickLine   pick    = (TransferPickLine)base.CreatePick(bi);

			pick.HeaderId     = SysUniqueId;
			pick.ItemCode     = ItemCode;
			pick.BatchNo      = BatchNo;
			pick.ExpiryDate   = ExpiryDate;
			pick.ItemColour   = ItemColour;
			pick.RevisionNo   = RevisionNo;
			// The put-away line is for this serial, so the pick carries it.
			pick.SerialNo     = SerialNo;
			pick.ItemUnit     = InventoryUnit;
			
			// Location and quantity are filled by the pick's own helpers using the put-away
			// settings, with the line's adjusted inventory quantity (zero when null) passed to
			// AssignQty alongside the default.
			pick.AssignLocation(this, ProgramSettings.Instance.Putaway_Dst_Location);
			pick.AssignQty(this, ProgramSettings.Instance.PutAway_DefaultQty, GetItemMaster().AdjustNumber(InventoryQty??0));
			
			return pick;
		}
	}
}
