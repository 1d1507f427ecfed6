namespace DrateVex.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Drawing;
    using OpenNETCF.ORM;
    using DrateVex.Common;

    /// <summary>
    /// Job line persisted without a generated key, so SysUniqueId and HeaderSysUniqueId are filled
    /// by the caller. Picks are stored as JobPickLines linked by HeaderId.
    /// </summary>
    [Entity(KeyScheme.None)]
    public class JobLines : BasePickableLine<JobPickLines>, IListViewDrawItem
    {
        #region "World"
        /// <summary>
        /// Format the ListView for Picking.
        /// </summary>
        public void OnCustomDrawItem(ListViewItem i, Graphics graphics, RectangleF rectItem,
                                     CustomListView.ListViewItemStates states)
        {
            JobLinesItemRenderer.Instance.Draw(this.GetData(), i, graphics,
                                                rectItem, states);
        }

        /// <summary>
        /// Builds the six display strings in the order the renderer expects: title, quantity,
        /// location, status, task name, description.
        /// </summary>
        private string[] GetData()
        {
            var lineType = this.GetLineType();
            // Outstanding quantity; goes negative when more has been picked than required.
            var lineQty = this.GetQtyRequired() - this.GetQtyPicked();
            var additionalCheckString = "";

            // Over-picks show as a positive amount marked "(+) ", e.g. required 5, picked 7 gives
            // "(+) 2".
            if (lineQty < 0)
            {
                lineQty = Math.Abs(lineQty);
                additionalCheckString = "(+) ";
            }

            string title;
            string quantity = string.Format("{0}{1:0.##} {2}",
                                            additionalCheckString, lineQty, this.LineUnit);

            string location = "";
            // Picked over required rounded to two places, e.g. "3.5/10".
            string status = string.Format("{0}/{1}",
                                      Math.Round(this.GetQtyPicked(), 2),
                                      Math.Round(this.GetQtyRequired(), 2));

            string taskname = "( " + this.TaskName + " )";

            // Only stock lines have an item master with on-hand quantity and pick locations.
            if (lineType == LineType.Item)
            {
                var nextPickLocation = this.GetItemMaster().GetNextPickLocation(this);

                // On-hand figure shown net of what this line has already picked.
                title = string.Format("# {0} |{1}| QoH:{2:0.##}", this.LineCode, this.LineNumber,
                                      this.GetItemMaster().GetOnHandQty() - this.GetQtyPicked());

                // No next location is shown as a placeholder instead of failing.
                location = nextPickLocation == null
                    ? "--- n/a ----"
                    : string.Format("{0} ({1:0.00})", nextPickLocation.LocationCode, nextPickLocation.Qty);
            }
            else
            {
                title = string.Format("# {0} |{1} ", this.LineCode, this.LineNumber);
            }

            return new[] { title, quantity, location, status, taskname, this.GetLineDescription() };
        }
        #endregion "World"

        #region "Oject Model"
        [FieldAttribute(Length = 15, AllowsNulls = true, SearchOrder = FieldSearchOrder.Ascending)]
        public string OrderNumber { get; set; }

        [FieldAttribute(Length = 20, AllowsNulls = false)]
        public string LineStatus { get; set; }

        [FieldAttribute(AllowsNulls = true)]
        public int? LineNumber { get; set; }

        #region item properties
        /// <summary>
        /// This is LineType
        /// </summary>
        [FieldAttribute(Length = 20, AllowsNulls = false)]
        public string CodeType { get; set; }

        /// <summary>
        /// This is LineCode
        /// </summary>
        [FieldAttribute(Length = 50, AllowsNulls = true)]
        public string LineCode { get; set; }

        /// <summary>
        /// This is LineDescription
        /// </summary>
        [FieldAttribute(Length = 100, AllowsNulls = true)]
        public string LineDescription { get; set; }

        /// <summary>
        /// This is LineUnit
        /// </summary>
        [FieldAttribute(Length = 15, AllowsNulls = true)]
        public string LineUnit { get; set; }
        #endregion "item properties"

        /// <summary>
        /// Order Qty.
        /// <remarks>Should either be null or greter than zero</remarks>
        /// </summary>
        [FieldAttribute(AllowsNulls = true)]
        public double? OrderQty { get; set; }

        /// <summary>
        /// Order Unit Price.
        /// <remarks>NULLABLE is FALSE
        /// SHOULD default to 0</remarks>
        /// </summary>
        [FieldAttribute(AllowsNulls = false)]
        public double OrderUnitPrice { get; set; }

        /// <summary>
        /// Taxes.
        /// <remarks>NULLABLE is FALSE
        /// SHOULD default to 0</remarks>
        /// </summary>
        [FieldAttribute(AllowsNulls = false)]
        public double OrderUnitTax { get; set; }

        /// <summary>
        /// required date.
        /// </summary>
        [FieldAttribute(AllowsNulls = true)]
        public DateTime? RequiredDate { get; set; }

        [FieldAttribute(AllowsNulls = true)]
        public double? RemainingQty { get; set; }

        [FieldAttribute(AllowsNulls = true)]
        public double? TotalIssuedQty { get; set; }

        [FieldAttribute(AllowsNulls = true)]
        public int? TaskSequence { get; set; }

        [FieldAttribute(Length = 20, AllowsNulls = false)]
        public string TaskName { get; set; }

        /// <summary>
        /// This Just Represents SysUniqueId into JOB_HEADERS
        /// </summary>
        [FieldAttribute(AllowsNulls = true)]
        public double HeaderSysUniqueId { get; set; }

        [FieldAttribute(AllowsNulls = true)]
        public double SysUniqueId { get; set; }
        #endregion "Oject Model"

        #region "Abstract Impl"
        /// <summary>
        /// Gets the line code.
        /// </summary>
        /// <returns></returns>
        public override string GetLineCode()
        {
            return this.LineCode;
        }

        /// <summary>
        /// Gets the type of the line.
        /// </summary>
        /// <returns></returns>
        public override LineType GetLineType()
        {
            return LineTypeHelper.Parse(this.CodeType);
        }

        /// <summary>
        /// Gets the line description.
        /// </summary>
        /// <returns></returns>
        public override string GetLineDescription()
        {
            return this.LineDescription;
        }

        /// <summary>
        /// Gets the line unit.
        /// </summary>
        /// <returns></returns>
        public override string GetLineUnit()
        {
            return this.LineUnit;
        }

        /// <summary>
        /// Sentinel meaning not yet computed; a real required quantity equal to -9999 would be
        /// recalculated each call.
        /// </summary>
        private double _qRequired = -9999;

        public override double GetQtyRequired()
        {
            if (_qRequired != -9999)
            {
                return _qRequired;
            }

            // Cached after first use, so later changes to RemainingQty are not seen by this
            // instance. A null RemainingQty counts as zero.
            return _qRequired = this.GetItemMaster().AdjustNumber(this.RemainingQty ?? 0);
        }
        #endregion "Abstract Impl"


        #region Convenience Properties
        /// <summary>
        /// Product Category
        /// </summary>
        internal string Category { get; set; }
        #endregion "Convenience Properties"


        #region Derived Implementation
        /// <summary>
        /// Creates the pick.
        /// </summary>
        /// <returns></returns>
        public override IPick CreatePick(IBarcodeInfo bi)
        {
            var timer = new PTimer(this, "CreatePick");
            try
            {
                // Relies on the base class producing a JobPickLines; any other type leaves pick
                // null and the next line throws.
                var pick = base.CreatePick(bi) as JobPickLines;

                pick.OrderNumber = this.OrderNumber;
                // HeaderId takes this line's SysUniqueId, which is the key _loadPicks queries on.
                pick.HeaderId = this.SysUniqueId;
                pick.LineNumber = this.LineNumber ?? 0;
                pick.TaskName = this.TaskName;
                pick.TaskSequence = this.TaskSequence;

                pick.AssignQty(this, DrateVex.Config.ProgramSettings.Instance.Jobs_DefaultQty);
                pick.AssignLocation(this, DrateVex.Config.ProgramSettings.Instance.Jobs_Location);
                pick.ItemType = this.CodeType;
                pick.ItemDescription = this.LineDescription;

                // Non-stock lines carry no warehouse or location, overriding whatever
                // AssignLocation set.
                if (this.GetLineType() != LineType.Item)
                {
                    pick.Warehouse = "";
                    pick.Location = "";
                }

                return pick;
            }
            finally
            {
                timer.Stop();
            }
        } // end function

        /// <summary>
        /// Internal version of load picks
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<IPick> _loadPicks()
        {
            var timer = new PTimer(this, "_loadPicks");
            try
            {
                // Picks are read from the order's pick store by HeaderId equal to this line's
                // SysUniqueId.
                return ((DataStore<SqlEntityInfo>)((BasePickableOrder)this.GetLineOrder()).GetPickStore().Store).Select<JobPickLines>("HeaderId",
                                                                 this.SysUniqueId).Cast<IPick>();
            }
            finally
            {
                timer.Stop();
            }
        } // end function

        /// <summary>
        /// Determines whether this instance is completed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is completed; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsCompleted()
        {
            // NOTE: if pick is zero, completed is true. This is a conformation.
            if (this.GetPicks().Any(p => p.Qty == 0))
            {
                // A zero-quantity pick marks the line as confirmed complete regardless of quantity
                // picked.
                return true;
            }

            // Complete once picked is not less than required, using the item master's tolerant
            // comparison.
            return !ItemMaster.IsLess(this.GetQtyPicked(), this.GetQtyRequired());
        }

        /// <summary>
        /// Adds the pick.
        /// <remarks>
        /// This code has refinements to fix factor errors from pick to pick.
        /// The system would convert to base, and the convert it back to input qty, since 10.21 doesn't convert to 10.209 for some reason!
        /// Also the if statement fixes, precision between doubles, in addition to taking care of qoh errors.
        /// </remarks>
        /// </summary>
        /// <param name="pick">The pick.</param>
        public override void AddPick(IPick pick)
        {
            var timer = new PTimer(this, "AddPick");
            var itemMaster = this.GetItemMaster();
            try
            {
                var p = (JobPickLines) pick;
                // Pick quantity is converted to the line unit and adjusted before totals are
                // compared.
                p.Qty = itemMaster.AdjustNumber(itemMaster.GetUnitQty(LineUnit, p));
                p.ItemUnit = LineUnit;

                // fix the issue with floating point errors;
                if (ItemMaster.IsSame(itemMaster.GetBaseQty(pick) + this.GetQtyPicked(), this.GetQtyRequired()))
                {
                    // When base quantity plus picked is within tolerance of required, the pick is
                    // set to exactly the remainder so the totals meet.
                    p.Qty = this.GetQtyRequired()-this.GetQtyPicked();
                }

                base.AddPick(pick);

                // First pick on a new line inserts it into the header once; the status change
                // stops a second insert.
                if (this.LineStatus == "NEW")
                {
                    ((this.GetLineOrder()) as JobHeader).InsertLine(this);
                    this.LineStatus = "!new";
                }

                ((this.GetLineOrder()) as JobHeader).OrderLines(this); 
            }
            finally
            {
                timer.Stop();
            } // END STOPWATCH-WRAP
        } // END FUNCTION
        #endregion "Derived Implementation"

        #region functions

        /// <summary>
        /// Completes this instance.
        /// <remarks>Should act as no-op if line is already completed.</remarks>
        /// </summary>
        public override void Complete()
        {
            var timer = new PTimer(this, "Complete");
            try
            {
                if (this.IsCompleted())
                {
                    return;
                }

                // Completion is recorded as a zero-quantity pick, which IsCompleted then treats as
                // done.
                var pick = (this.CreatePick(null));
                pick.Qty = 0;
                this.AddPick(pick);
                base.Complete();
            }
            finally
            {
                timer.Stop();
            } // END STOPWATCH-INNER-BLOCK
        } // END FUNCTION
        #endregion functions
    } // end class definition
} // end-namespace declaration
