/*
 * Represents a job order stored through the ORM, with its lines, tasks and actuals tied to it by
 * OrderNumber, and adapts it to the shared pickable-order base. A scanned barcode is resolved as
 * an item, then as a descriptor, then as a labour code. The matching lines of the chosen task are
 * returned, or else one new unsaved line is built. Initialise loads this order's stored picks and
 * adds a placeholder line for any pick whose HeaderId matches no line. GetFilteredLines hides
 * completed lines and sorts them by a program setting, and after a submit the JobHeader rows of
 * the data store are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenNETCF.ORM;
using DrateVex.Common;

namespace DrateVex.Model
{
    [Entity(KeyScheme.None)]
    public class JobHeader : BasePickableOrder
    {
        [Field(Length = 15, AllowsNulls = false, RequireUniqueValue = true, IsPrimaryKey = true)]
        public String OrderNumber { get; set; }
        [Field(Length = 20, AllowsNulls = false)]
        public String OrderStatus { get; set; }
        [Field(AllowsNulls = true)]
        public DateTime? OrderDate { get; set; }
        [Field(AllowsNulls = true)]
        public DateTime? RequiredDate { get; set; }
        [Field(Length = 100, AllowsNulls = true)]
        public String OrderDescription { get; set; }
        [Field(Length = 20, AllowsNulls = true)]
        public String JobType { get; set; }
        [Field(Length = 50, AllowsNulls = true)]
        public String Customer { get; set; }
        [Field(AllowsNulls = true)]
        public double SysUniqueId { get; set; }
        [Reference(typeof(JobLines), "OrderNumber", ReferenceType = ReferenceType.OneToMany)]
        internal JobLines[] JobHeaderLines { get; set; }
        [Reference(typeof(JobTasks), "OrderNumber", ReferenceType = ReferenceType.OneToMany)]
        internal JobTasks[] Tasks { get; set; }
        [Reference(typeof(JobLinesActuals), "OrderNumber", ReferenceType = ReferenceType.OneToMany)]
        internal JobLinesActuals[] Actuals { get; set; }


        /// <summary>
        /// Holds this order's JobPickLines rows. Initialise clears and reloads them from the pick
        /// store, so the list shows the store only as of the last Initialise.
        /// </summary>
        List<JobPickLines> Picks = new List<JobPickLines>();



        /// <summary>
        /// Hands the base class the job data store, the job pick store, the job UI settings and
        /// JobPickLines as the pick row type.
        /// </summary>
        public JobHeader()
            : base(DbStores.DataStore.JobDbStore, DbStores.PickStore.JobPickStore, new JobsUiConfiguration(), new Type[] { typeof(JobPickLines)})
        {

            // Read once per instance. IsValidPick refuses picks while this is true and no carton
            // is current, so a later change to the setting does not reach orders already created.
            this.needsPacking = DrateVex.Config.ProgramSettings.Instance.Jobs_UseCartonLabels;
        }

        public override string  GetDescription()
        {
 	        return "Order for " + Customer;
        }

        public override string GetRequiredByDate()
        {
            return Util.FormatDate(RequiredDate);
        }

        public override string GetOrderNumber()
        {
            // String.Format turns a null OrderNumber into an empty string rather than throwing.
            return String.Format("{0}", OrderNumber);
        }

        public override string GetNotes()
        {
 	        return null;
        }

        protected override void OnAfterSubmit()
        {
            base.OnAfterSubmit();
            // Delete<JobHeader>() is given no filter, so it clears the JobHeader rows of the whole
            // data store, not only this order's.
            DbStores.Stores[DataStore].Delete<JobHeader>();
        }

        public override bool IsCompleted()
        {
            // Always false, so this order is never reported as completed by this check.
            return false;
        }

        #region INTERNAL get functions
        /// <summary>
        /// Tries an exact DescriptorCode match first and falls back to DescriptorBarcode; it
        /// returns null when neither finds a row. FindLabour below follows the same two-step
        /// lookup.
        /// </summary>
        internal DescriptorMaster FindDescriptor(string barcode)
        {
            DescriptorMaster d = (from x in DbStores.Stores[DataStore].Select<DescriptorMaster>("DescriptorCode", barcode, true) select x).FirstOrDefault();
            if (d == null)
            {
                d = (from x in DbStores.Stores[DataStore].Select<DescriptorMaster>("DescriptorBarcode", barcode, true) select x).FirstOrDefault();
            }
            return d;
        }
        internal LabourMaster FindLabour(string barcode)
        {
            LabourMaster l = (from x in DbStores.Stores[DataStore].Select<LabourMaster>("LabourCode", barcode, true) select x).FirstOrDefault();
            if (l == null)
            {
                l = (from x in DbStores.Stores[DataStore].Select<LabourMaster>("LabourBarcode", barcode, true) select x).FirstOrDefault();
            }
            return l;
        }
        #endregion

        /// <summary>
        /// The lookups run in a fixed order (item, descriptor, labour) and the first hit decides,
        /// so a barcode that is both an item code and a descriptor code is treated as an item. Each
        /// branch returns all lines with the same code in the selected task. If there are none, it
        /// returns one new line, which is only returned and not added to JobHeaderLines.
        /// </summary>
        public override IEnumerable<IPickableLine> FindLinesByBarcode(string barcode)
        {
            IBarcodeInfo bi;
            var item = FindItemByBarcode(barcode, out bi);
            if (item != null)
            {
                // May prompt for a task, and throws CancelException if the user cancels, so no
                // lines are returned.
                var task = GetTask();
                JobLines[] lines = (from t in this.JobHeaderLines
                                    where t.GetLineCode() == item.ItemCode
                                    && t.TaskName == task.TaskName
                                    select t).ToArray();

                // A line with the same code in another task does not count; the match needs both
                // the code and the task name.
                if (lines.Count() > 0)
                    return lines;

                var l = new JobLines();
                l.SetLineOrder(this);
                l.LineStatus = "NEW";
                l.LineUnit = item.ItemUnit;
                l.SetItemMaster(item);
                l.LineCode = item.ItemCode;
                l.LineDescription = item.ItemDescription;
                l.TaskName = task.TaskName;
                l.TaskSequence = task.TaskSequence;
                l.OrderNumber = this.GetOrderNumber();
                // A fresh id for each new line; Initialise later matches pick HeaderId values
                // against line SysUniqueId.
                l.SysUniqueId = Counter.GenerateId();
                l.LineNumber = AssignLineNumber();
                l.CodeType = "Item Code";

                return new JobLines[] { l };
            }
            DescriptorMaster d = FindDescriptor(barcode);
            if (d != null)
            {
                var task = GetTask();
                JobLines[] lines = (from t in this.JobHeaderLines
                                    where t.GetLineCode() == d.DescriptorCode
                                    && t.TaskName == task.TaskName
                                    select t).ToArray();

                if (lines.Count() > 0)
                    return lines;

                var l = new JobLines();
                l.SetLineOrder(this);
                l.LineStatus = "NEW";
                l.LineCode = d.DescriptorCode;
                l.LineDescription = d.DescriptorDescription;
                // CodeType records which lookup found the code: "Item Code", "Descriptor Code" or
                // "Labour Code".
                l.CodeType = "Descriptor Code";
                l.LineUnit = d.DescriptorUnit;
                l.TaskName = task.TaskName;
                l.TaskSequence = task.TaskSequence;
                l.OrderNumber = this.GetOrderNumber();
                l.SysUniqueId = Counter.GenerateId();
                l.LineNumber = AssignLineNumber();

                return new JobLines[] { l };
            }
            LabourMaster lm = FindLabour(barcode);
            if (lm != null)
            {
                var task = GetTask();
                JobLines[] lines = (from t in this.JobHeaderLines
                                    where t.GetLineCode() == lm.LabourCode
                                    && t.TaskName == task.TaskName
                                    select t).ToArray();

                if (lines.Count() > 0)
                    return lines;

                var l = new JobLines();
                l.SetLineOrder(this);
                l.LineStatus = "NEW";
                l.LineCode = lm.LabourCode;
                l.LineDescription = lm.LabourDescription;
                l.CodeType = "Labour Code";
                l.LineUnit = lm.LabourUnit;
                l.TaskName = task.TaskName;
                l.TaskSequence = task.TaskSequence;
                l.OrderNumber = this.GetOrderNumber();
                l.SysUniqueId = Counter.GenerateId();
                l.LineNumber = AssignLineNumber();

                return new JobLines[] { l };
            }
            // No lookup matched, so an empty sequence is returned rather than null.
            return new IPickableLine[0];
        }
        /// <summary>
        /// Next line number is the highest existing one plus 10, with null treated as 0; lines
        /// numbered 10, 20, 30 give 40, and the first line of a job without lines gets 10.
        /// </summary>
        int AssignLineNumber()
        {
            return (from t in this.JobHeaderLines select t.LineNumber ?? 0).DefaultIfEmpty().Max() + 10;
        }

        /// <summary>
        /// With one task, that task is used without asking. With none, FirstOrDefault gives null
        /// and that null is returned. With several, a selection form lists the tasks, and a
        /// cancelled choice throws CancelException.
        /// </summary>
        JobTasks GetTask()
        {
            JobTasks task = Tasks.FirstOrDefault();
            if (Tasks.Length > 1)
            {
                DrateVex.Common.FormSelect form = new DrateVex.Common.FormSelect();
                form.SetDataRows(2);
                task = form.Execute("Select Task", Tasks) as JobTasks;
                form.Dispose();
                if (task == null)
                {
                    throw new CancelException();
                }
            }
            return task;
        }
        /// <summary>
        /// Runs the base reset first, then removes this order's JobPickLines rows from the shared
        /// pick store. The timer is stopped in finally even if either step throws.
        /// </summary>
        public override void ResetPickings()
        {
            PTimer timer = new PTimer(this, "ResetPickings");
            try
            {
                base.ResetPickings();
                GetPickStore().Store.Delete<JobPickLines>("OrderNumber", GetOrderNumber());
            }
            finally
            {
                timer.Stop();
            }
        }

        public override IEnumerable<IPickableLine> GetLines()
        {
            IEnumerable<JobLines> lines = this.JobHeaderLines;
            return lines.Cast<IPickableLine>();
        }

        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            PTimer timer = new PTimer(this, "GetFilteredLines");
            try
            {
                // ToArray takes a snapshot before filtering and sorting, so the query works on a
                // fixed copy of JobHeaderLines.
                IEnumerable<JobLines> lines = GetLines().ToArray().Cast<JobLines>();

                // With the filter on, lines whose IsCompleted is true are hidden.
                if (uiConfiguration.FilterApplied)
                    lines = lines.Where(a => !(a.IsCompleted()));

                // The Jobs_SortLines setting picks the order: LineNumber with null as 0, the next
                // pick location sequence with LineCode breaking ties, or the line code. Any other
                // value keeps the array order, in which InsertLine, OrderLines and Initialise put
                // lines at the front.
                if (DrateVex.Config.ProgramSettings.Instance.Jobs_SortLines == "LineNumber")
                {
                    return lines.OrderBy(o => o.LineNumber ?? 0).Cast<IPickableLine>();
                }
                else if (DrateVex.Config.ProgramSettings.Instance.Jobs_SortLines == "AvailableLocationSequence")
                    return lines.OrderBy(o => o.GetItemMaster().GetNextPickLocationSequence(o)).ThenBy(o => o.LineCode).Cast<IPickableLine>();
                else if (DrateVex.Config.ProgramSettings.Instance.Jobs_SortLines == "ItemCode")
                    return lines.OrderBy(o => o.GetLineCode()).Cast<IPickableLine>();

                return lines.ToArray();
            }
            finally
            {
                timer.Stop();
            }
        }

        public override void IsValidPick(IPick p)
        {
            PTimer timer = new PTimer(this, "IsValidPick");
            try
            {
                // Only the packing setting and the current carton are checked. The pick is
                // rejected with MissingCartonException when packing is on and the carton is null
                // or empty.
                if (this.needsPacking && String.IsNullOrEmpty(GetCurrentCarton()))
                    throw new MissingCartonException();
            }
            finally
            {
                timer.Stop();
            }
        }

        public override void Initialise()
        {
            PTimer timer = new PTimer(this, "Initialise");
            try
            {
                base.Initialise();
                // Cleared first so that repeated Initialise calls do not duplicate picks.
                Picks.Clear();
                // Only this order's JobPickLines are loaded from the pick store that every job
                // shares, so picks of other orders make no placeholder lines here.
                Picks.AddRange(GetPickStore().Store.Select<JobPickLines>("OrderNumber", GetOrderNumber()));

                // Works on a copy, then replaces the array in one assignment at the end.
                List<JobLines> lines = new List<JobLines>(JobHeaderLines);
                foreach (var line in this.Picks)
                {
                    // A pick belongs to the line whose SysUniqueId equals the pick's HeaderId.
                    var hl = lines.Where(jhl => jhl.SysUniqueId == line.HeaderId).FirstOrDefault();
                    if (hl == null)
                    {
                        hl = new JobLines();
                        hl.SetLineOrder(this);
                        hl.LineStatus = "!new";
                        hl.OrderQty = 0;
                        hl.RemainingQty = 0;
                        hl.LineUnit = line.ItemUnit;
                        hl.LineCode = line.ItemCode;
                        hl.CodeType = line.ItemType;
                        hl.LineDescription = line.ItemDescription;
                        hl.TaskName = line.TaskName;
                        hl.TaskSequence = line.TaskSequence;
                        hl.OrderNumber = line.OrderNumber;
                        hl.SysUniqueId = line.HeaderId;
                        hl.LineNumber = line.LineNumber;
                        // Placeholders go to the front, so without a sort setting they are listed
                        // before the stored lines.
                        lines.Insert(0, hl);
                    }
                }
                JobHeaderLines = lines.ToArray();
            }
            finally
            {
                timer.Stop();
            }
        }

        public override bool IsOrderBarcode(string barcode)
        {
            // Compares exactly and case-sensitively with OrderNumber, with no trimming.
            if (barcode == this.OrderNumber)
                return true;
            return false;
        }

        /// <summary>
        /// Arrays cannot grow, so the line is put at the front of a copied list and the array is
        /// replaced.
        /// </summary>
        internal void InsertLine(JobLines line)
        {
            var list = new List<JobLines>(JobHeaderLines);
            list.Insert(0, line);
            this.JobHeaderLines = list.ToArray();
        }
        /// <summary>
        /// Move the line to the top of the line list so it is sorted first
        /// </summary>
        /// <param name="line"></param>
        internal void OrderLines(JobLines line)
        {
            var list = new List<JobLines>(JobHeaderLines);
            // List.Remove returns false without throwing when the line is absent, so a line not
            // yet in the list is simply added at the front.
            list.Remove(line);
            list.Insert(0, line);
            this.JobHeaderLines = list.ToArray();
        }
    }
}
