/*
 * Represents one line of a scan-pack order and validates, converts and records ScanPackPickLines
 * picks against it. CreatePick stamps each pick with LineSysId from SysUniqueId, which _loadPicks
 * uses to read the picks back through the owning order's pick store. IsValidPick runs the base and
 * order checks and, when a setting is on, compares the pick against available inventory. AddPick
 * converts the quantity into LineUnit, snaps it to the outstanding amount when it would complete
 * the line, and tags it with the order's current carton. Required quantity is read once from
 * RequiredQty and cached.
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
	[Entity(KeyScheme.None)]
	public class ScanPackLine : BasePickableLine<ScanPackPickLines>, IListViewDrawItem
	{
		[Field(Length = 15, AllowsNulls = true)]
		public string    OrderNumber   { get; set; }
		
		[Field(AllowsNulls = true)]
		public DateTime? RequiredDate  { get; set; }

		[Field(AllowsNulls = true)]
		public int?      DeliveryNo    { get; set; }

		[Field(AllowsNulls = true)]
		public int?      LineNumber    { get; set; }

		[Field(Length = 20, AllowsNulls = false)]
		public string    CodeType      { get; set; }

		[Field(Length = 50, AllowsNulls = true)]
		public string    LineCode      { get; set; }

		[Field(Length = 100, AllowsNulls = true)]
		public string    LineDescription	{ get; set; }

		[Field(Length = 15, AllowsNulls = true)]
		public string    LineUnit		{ get; set; }

		[Field(AllowsNulls = true)]
		public double    RequiredQty	{ get; set; }

		[Field(AllowsNulls = true)]
		public double?   DeliveryQty  	{ get; set; }

		[Field(Length = 20, AllowsNulls = false)]
		public string    LineStatus		{ get; set; }

		[Field(AllowsNulls = true)]
		public double?   SalesLineSysId { get; set; }

		[Field(AllowsNulls = true)]
		public double    SysUniqueId	{ get; set; }

		[Field(Length = 50, AllowsNulls = true)]
		public string    PickCategory	{ get; set; }
		
		public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, CustomListView.ListViewItemStates states)
		{
			BaseRenderer<ThreeLinesItemRenderer>.Instance.Draw(GetData(), i, graphics, rectItem, states); // default config
		}

		/// <summary>
		/// Row one shows code and line number, e.g. "#ABC | 3"; a null LineNumber prints as "#ABC |
		/// ".
		/// </summary>
		private string[] GetData()
		{
			var line1 = "#{0} | {1}";
			
			string line2, line3;
	
			string[] o = new string[2];
			o[0] = LineCode;
			o[1] = LineNumber.ToString();

			line1 = string.Format(line1, o);

			line2 = LineDescription;
			
			// Row three shows outstanding, picked/required and unit: 10 required with 4 picked in
			// EA gives "6 | 4/10 | EA".
			line3 = string.Format("{0:0.##} | {1:0.##}/{2:0.##} | {3}", GetQtyRequired() - GetQtyPicked(), GetQtyPicked(), GetQtyRequired(), GetLineUnit());


			return new[] {line1, line2, line3};
		}
		
		public override string GetLineCode()
		{
			return LineCode;
		}

		public override LineType GetLineType()
		{
			return LineType.Item;
		}

		public override string GetLineDescription()
		{
			return LineDescription;
		}
		
		/// <summary>
		/// -9999 marks the cache as empty; once it is filled, later changes to RequiredQty are not
		/// seen by GetQtyRequired.
		/// </summary>
		private double _qRequired = -9999;
		public override double GetQtyRequired()
		{
			if (_qRequired != -9999) return _qRequired;
			
			return _qRequired = GetItemMaster().AdjustNumber(RequiredQty);
		}

		internal string Category { get; set; }
		
		public override IPick CreatePick(IBarcodeInfo bi)
		{
			var sPick = (ScanPackPickLines) base.CreatePick(bi);
			
			// A null DeliveryNo is sent as 0; the pick's own ids and line number start at 0, while
			// LineSysId links it back to this line.
			sPick.DeliveryNo   = DeliveryNo??0;
			sPick.OrderNumber  = OrderNumber;
			sPick.PickSysId    = 0;
			sPick.LineSysId    = SysUniqueId;
			sPick.LineNumber   = 0;
			sPick.AssignQty(this, ProgramSettings.Instance.ScanPack_DefaultQty);

			// The location fields get a literal "<IGNORE>" marker instead of a real place, and
			// GetPickLocations offers none.
			sPick.Location		= "<IGNORE>";
			sPick.Warehouse		= "<IGNORE>";
			return sPick;
		}

		public override void IsValidPick(IPick pick)
		{
			base.IsValidPick(pick);
			GetLineOrder().IsValidPick(pick); // validate header
			
			if (ProgramSettings.Instance.Dispatch_ValidatePicksAgainstInventory)
			{
			
				// Unit and location are always excluded from the match; expiry and batch are
				// excluded only when the order's UI configuration says the server handles them.
				var compare = PickHelper.Compare.IgnoreUnit;
				
				if (GetLineOrder().GetUiConfiguration().ItemExpiryHandledByServer)
				{
					compare |= PickHelper.Compare.IgnoreExpiry;
				}
	
				if (GetLineOrder().GetUiConfiguration().ItemBatchHandledByServer)
				{
					compare |= PickHelper.Compare.IgnoreBatch;
				}

                compare |= PickHelper.Compare.IgnoreLocation;
				
				// Availability takes into account the order's other picks of the same item; the
				// requested amount is converted to base units so both sides compare in the same
				// unit.
				var avail = GetItemMaster().GetAvailableInventoryForAPick(pick, ((ScanPackHeader) GetLineOrder()).GetItemPicks(GetLineCode()), GetInventory(), compare);
				var toPick = GetItemMaster().AdjustNumber(GetItemMaster().GetBaseQty(pick.ItemUnit, pick.Qty));
				
				if (ItemMaster.IsLess(avail, toPick))
				{
					// The exception carries whether the item is serial tracked.
					throw new NoEnoughInventoryForThePickException(GetItemMaster().SerialTracked > 0);
				}
			}
		}

		protected override IEnumerable<IPick> _loadPicks()
		{
			// The timer is stopped in finally, so it runs even if the store read throws.
			var mon = new DrateVex.Common.PTimer(this, "_loadPicks");
			try
			{
				return GetLineOrder().GetPickStore().Store.Select<ScanPackPickLines>("LineSysId", SysUniqueId).Cast<IPick>();
			}
			finally
			{
				mon.Stop();
			}
		}
		
		public override bool IsCompleted()
		{
			// Any pick with zero quantity marks the line complete regardless of the totals.
			if (GetPicks().Any(p => p.Qty == 0)) return true; // none picked line

			return base.IsCompleted();
		}

		public override void AddPick(IPick pick)
		{
			var mon = new DrateVex.Common.PTimer(this, "AddPick");
			try
			{
				ScanPackPickLines p = (ScanPackPickLines) pick;
				// Converts the quantity into the line's unit before the completion check, and
				// ItemUnit is set to match.
				p.Qty       = GetItemMaster().AdjustNumber(GetItemMaster().GetUnitQty(LineUnit, p    ));
				p.ItemUnit	= LineUnit;

				// When this pick would bring the picked total to the required amount, as judged by
				// ItemMaster.IsSame, its quantity is set to the exact remainder: required 10 with
				// 7 already picked yields 3.
				if (ItemMaster.IsSame(GetItemMaster().GetBaseQty(pick)+GetQtyPicked(), GetQtyRequired()))
				{
					p.Qty = GetQtyRequired() - GetQtyPicked();
				}
				
				// Each pick records the carton that is current on the order at the moment it is
				// added.
				p.Carton    = GetLineOrder().GetCurrentCarton();
				
				base.AddPick(pick);
			}
			finally
			{
				mon.Stop();
			}
		}
		
		public void Initialise()
		{
			ReloadPicks();
		}

		public override string GetSummaryMsg()
		{
			// Summary is picked over required, e.g. "4/10".
			return string.Format("{0:0.##}/{1:0.##}", GetQtyPicked(), GetQtyRequired());
		}

		public override IEnumerable<LocationMaster> GetPickLocations()
		{
			return new LocationMaster[] {};
		}
	}
}
