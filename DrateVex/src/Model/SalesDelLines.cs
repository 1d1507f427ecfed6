/*
 * Represents one line of a sales delivery that can be picked. It builds DispatchPickLines picks
 * from its own fields, checks them against the order and, when enabled, against available
 * inventory. Accepted picks are stored in the order's pick store under this line's SysUniqueId and
 * loaded back by that id. Complete marks a line finished by adding a zero-quantity pick, which
 * IsCompleted then detects. The line also draws itself in a custom list view in one of two
 * layouts, chosen by a program setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DrateVex.Config;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
	[Entity(KeyScheme = KeyScheme.None)]
    public class SalesDelLines : BasePickableLine<DispatchPickLines>, IListViewDrawItem
	{
		#region Properties
		[Field(Length = 15, AllowsNulls = true)]
		public string OrderNumber { get; set; }
		[Field(AllowsNulls = true)]
        public DateTime? RequiredDate { get; set; }
		[Field(AllowsNulls = true)]
        public int? DeliveryNo { get; set; }
		[Field(AllowsNulls = true)]
        public int? LineNumber { get; set; }
		[Field(Length = 20, AllowsNulls = false)]
		public string CodeType { get; set; }
		[Field(Length = 50, AllowsNulls = true)]
		public string LineCode { get; set; }
		[Field(Length = 100, AllowsNulls = true)]
		public string LineDescription { get; set; }
		[Field(Length = 15, AllowsNulls = true)]
		public string LineUnit { get; set; }
		[Field(AllowsNulls = true)]
		public double RequiredQty { get; set; }
		[Field(AllowsNulls = true)]
		public double? FreeTopicKQty { get; set; }
		[Field(AllowsNulls = true)]
		public double? DeliveryQty { get; set; }
		[Field(AllowsNulls = true)]
		public double? RemainingQty { get; set; }
		[Field(Length = 20, AllowsNulls = false)]
		public string LineStatus { get; set; }
		[Field(AllowsNulls = true)]
		public double? SalesLineSysId { get; set; }
		[Field(AllowsNulls = true)]
		public double SysUniqueId { get; set; }

		#endregion

		#region IPick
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
		/// -9999 is a "not yet computed" marker, so the remaining quantity is adjusted once and
		/// then cached. Later changes to RemainingQty are not picked up. A null RemainingQty caches
		/// AdjustNumber(0).
		/// </summary>
		double _qRequired = -9999.0f;
		public override double GetQtyRequired()
		{
			if (_qRequired != -9999.0f)
				return _qRequired;

			return _qRequired = GetItemMaster().AdjustNumber(RemainingQty ?? 0);
		}
        internal string Category { get; set; }
		/// <summary>
		/// Starts from the base pick and fills in nullable line fields, with 0 when they are null.
		/// HeaderId is set to SysUniqueId so that _loadPicks finds the pick again. The order must
		/// be a SalesDeliveryHeader, or the cast fails. Quantity and location are assigned last,
		/// from the dispatch settings.
		/// </summary>
		public override IPick CreatePick(IBarcodeInfo bi)
		{
            var timer = new global::DrateVex.Common.PTimer(this, "CreatePick");
            try
            {
                var dp = base.CreatePick(bi) as DispatchPickLines;
                dp.DeliveryNo = DeliveryNo ?? 0;
				dp.OrderNumber = OrderNumber;
                dp.HeaderId = SysUniqueId;
                dp.SalesLineId = SalesLineSysId ?? 0;
				dp.LineNumber = LineNumber??0;
                dp.RemainingQty = RemainingQty ?? 0;
                dp.RequiredQty = this.RequiredQty;
                dp.Category = ((SalesDeliveryHeader)GetLineOrder()).PickCategory;
				dp.AssignQty(this, ProgramSettings.Instance.Dispatch_DefaultQty);
				dp.AssignLocation(this, ProgramSettings.Instance.Dispatch_Location);
				return dp;
            }
            finally
            {
                timer.Stop();
            }
		}

		/// <summary>
		/// Order-level and base checks run first, and either can throw. The inventory check applies
		/// only when the dispatch setting is on. Unit is always ignored in the comparison, and
		/// expiry and batch are also ignored when the server handles them. Available stock accounts
		/// for the header's other picks of the same item code. It is compared against the pick
		/// converted to base units, and any shortfall throws.
		/// </summary>
		public override void  IsValidPick(IPick pick)
		{
			var im = GetItemMaster();

            var timer = new global::DrateVex.Common.PTimer(this, "IsValidPick");
            try
            {
                GetLineOrder().IsValidPick(pick);
                base.IsValidPick(pick);

				if (ProgramSettings.Instance.Dispatch_ValidatePicksAgainstInventory)
				{
					PickHelper.Compare compare = PickHelper.Compare.IgnoreUnit;
					var uiConfig = GetLineOrder().GetUiConfiguration();

					if (uiConfig.ItemExpiryHandledByServer)
						compare |= PickHelper.Compare.IgnoreExpiry;
					if (uiConfig.ItemBatchHandledByServer)
						compare |= PickHelper.Compare.IgnoreBatch;

					var avlQty = im.GetAvailableInventoryForAPick(pick, ((SalesDeliveryHeader)GetLineOrder()).GetItemPicks(GetLineCode()), this.GetInventory(), compare);
					var pickQty = im.AdjustNumber(im.GetBaseQty(pick.ItemUnit, pick.Qty));

					if (ItemMaster.IsLess(avlQty, pickQty))
						throw new NoEnoughInventoryForThePickException(im.SerialTracked > 0);
				}
			}
            finally
            {
                timer.Stop();
            }
		}

		/// <summary>
		/// Selects picks whose HeaderId equals this line's SysUniqueId, the value CreatePick stores
		/// on each new pick.
		/// </summary>
		protected override IEnumerable<IPick> _loadPicks()
		{
            var timer = new global::DrateVex.Common.PTimer(this, "_loadPicks");
            try
            {
				return ((BasePickableOrder)GetLineOrder()).GetPickStore().Store.Select<DispatchPickLines>("HeaderId", SysUniqueId).Cast<IPick>();
			}
            finally
            {
                timer.Stop();
            }
		}

        /// <summary>
        /// A zero-quantity pick is the marker added by Complete, so its presence counts as finished
        /// whatever the base logic says.
        /// </summary>
        public override bool IsCompleted()
        {
            if (GetPicks().Any(p => p.Qty == 0))
                return true;

            return base.IsCompleted();
        }

		/// <summary>
		/// Converts the pick quantity into this line's unit. When ItemMaster.IsSame finds that the
		/// pick would exactly fill the requirement, Qty is replaced by required minus already
		/// picked. For example, with 10 required and 7 picked, a pick of about 3 becomes exactly 3,
		/// so no rounding remainder is left. The carton is then taken from the order before the
		/// base stores the pick.
		/// </summary>
		public override void AddPick(IPick pick)
		{
            var timer = new global::DrateVex.Common.PTimer(this, "AddPick");
            try
            {
				var im = GetItemMaster();
				var p = (DispatchPickLines)pick;

				p.Qty = im.AdjustNumber(im.GetUnitQty(this.LineUnit, p));
				p.ItemUnit = LineUnit;

				if (ItemMaster.IsSame(im.GetBaseQty(pick) + this.GetQtyPicked(), this.GetQtyRequired()))
					p.Qty = this.GetQtyRequired() - this.GetQtyPicked();
				
				p.Carton = GetLineOrder().GetCurrentCarton();

				base.AddPick(pick);
			}
            finally
            {
                timer.Stop();
            }
		}

		/// <summary>
		/// Returns early if the line is already complete, so the zero-quantity marker is not added
		/// twice. Barcode translation is reset before a pick is built without any barcode info.
		/// </summary>
		public override void Complete()
		{
            var timer = new global::DrateVex.Common.PTimer(this, "Complete");
            try
            {
                if (IsCompleted())
                    return;

                global::DrateVex.Barcode.BarcodeTranslation.Reset();

				var p = CreatePick(null);
				p.Qty = 0;
				AddPick(p);

				base.Complete();
			}
            finally
            {
                timer.Stop();
            }
		}
		#endregion

        #region User Interface
        /// <summary>
        /// Only display modes 0 and 1 draw anything; any other setting leaves the item undrawn by
        /// this method.
        /// </summary>
        public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem, global::System.Windows.Forms.CustomListView.ListViewItemStates states)
        {
            if (global::DrateVex.Config.ProgramSettings.Instance.Dispatch_ListDisplayMode == 0)
                BaseRenderer<DispatchLinesItemRenderer>.Instance.Draw(GetData(), i, graphics, rectItem, states);
            if (global::DrateVex.Config.ProgramSettings.Instance.Dispatch_ListDisplayMode == 1)
                BaseRenderer<DispatchLinesItemRendererValrotor>.Instance.Draw(GetDataValrotor(), i, graphics, rectItem, states);
        }
        /// <summary>
        /// Returns six lines: code, line number and on-hand stock less what is already picked; the
        /// remaining quantity with its unit; the next pick location and its quantity, or a
        /// placeholder; picked over required, rounded to 2 places; the warehouse; and the
        /// description.
        /// </summary>
        private string[] GetData()
        {
            var im = GetItemMaster();
            var curLoc = im.GetNextPickLocation(this);
            var l0 = String.Format("# {0} |{1}| QoH:{2:0.##}", LineCode, LineNumber, (im.GetOnHandQty() - this.GetQtyPicked()));
            var l1 = String.Format("{0:0.##} {1}", (GetQtyRequired() - GetQtyPicked()), LineUnit);
            var l2 = curLoc == null ? "--- n/a ----" : String.Format("{0} ({1:0.00})", curLoc.LocationCode, curLoc.Qty);
            var l3 = String.Format("{0}/{1}", Math.Round(GetQtyPicked(), 2), Math.Round(GetQtyRequired(), 2));
            var l4 = curLoc == null ? "" : curLoc.WarehouseCode;
            var l5 = GetLineDescription();

            return new string[]{l0,l1,l2,l3,l4,l5};
        }
        /// <summary>
        /// Because curLoc is always null here, the first line shows the default issue location and
        /// total on-hand stock. The remaining quantity is divided by the first pack size's
        /// conversion factor, or by 1 if there is none or it is null. For example, 24 remaining
        /// with a factor of 12 shows "2 | 24 &lt;unit&gt; | &lt;field&gt;".
        /// </summary>
        private string[] GetDataValrotor()
        {
            var im = GetItemMaster();
            var curLoc = (ItemMaster.InventorySummary)null;
            var l0 = String.Format("#{0} @ {1} ({2:0.00})", LineCode, curLoc == null ? im.DefaultIssueLocation : curLoc.LocationCode, curLoc == null ? im.GetOnHandQty() : curLoc.Qty);
            var cf = im.ItemPackSizes.Any() ? im.ItemPackSizes.First().ConversionFactor ?? 1 : 1;
            var l1 = LineDescription;
            var l2 = String.Format("{0:0.##} | {1:0.##} {3} | {2}", (GetQtyRequired() - GetQtyPicked()) / cf, (GetQtyRequired() - GetQtyPicked()), im.AdditionalField_1, LineUnit);

            return new string[] { l0, l1, l2 };
        }
        #endregion
    }

    /// <summary>
    /// Stores a pick category per line id. It has no unique or key field declared, so duplicate
    /// LineId rows are not prevented here.
    /// </summary>
    [Entity(KeyScheme = KeyScheme.None)]
    public class LineCategory
    {
        [Field(AllowsNulls = true)]
        public double LineId { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public string PickCategory { get; set; }
    }
}
