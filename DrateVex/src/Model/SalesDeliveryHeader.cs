/*
 * Persisted sales delivery that plugs into the shared picking flow. It binds the dispatch data and
 * pick stores, exposes its delivery lines (optionally narrowed to one pick category) and orders
 * them for the picking list by a configured sort. Initialise refreshes each line's category from
 * the LineCategory table and loads the cartons for the delivery. When carton labels are enabled, a
 * pick is rejected until a current carton is set. After submission the header row is removed from
 * the data store, and resetting pickings removes its dispatch pick lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Config;
using DrateVex.Common;
using DrateVex.Dispatch;

namespace DrateVex.Model
{
    [OpenNETCF.ORM.Entity]
    public class SalesDeliveryHeader : BasePickableOrder
    {
        /// Filtered by PickCategory
        private SalesDelLines[] _categoryLines;

        /// Category filter to be used for GetFilteredLines()
        public string PickCategory
        {
            get { return _pickCategory; }
            // Changing the category drops the cached filtered lines, so GetLines rebuilds them for
            // the new value on its next call.
            set { _pickCategory = value; _categoryLines = null; }
        }
        private string _pickCategory;

        [OpenNETCF.ORM.Field(Length = 15, AllowsNulls = true)]
        public string OrderNumber { get; set; }
		
        /// <summary>
        /// Primary key; OnAfterSubmit deletes the header row by this value.
        /// </summary>
        [OpenNETCF.ORM.Field(AllowsNulls=false, RequireUniqueValue = true, IsPrimaryKey=true)]
        public int DeliveryNo { get; set; }	

        [OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? RequiredDate { get; set; }
		
        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls=false)]
        public string DeliveryStatus { get; set; }		
		
		[OpenNETCF.ORM.Field(Length = 50, AllowsNulls=false)]
        public string DeliveryCustomer { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? DeliveryDate { get; set; }		
		
		[OpenNETCF.ORM.Field(Length = 20, AllowsNulls = true)]
        public string ShippingMethod { get; set; }		
		
		[OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string ShippingReference { get; set; }		
		
		[OpenNETCF.ORM.Field(AllowsNulls=false)]
        public short ChargeFreight { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls=false)]
        public short FreightTaxable { get; set; }		
		
		[OpenNETCF.ORM.Field(Length = 10, AllowsNulls = true)]
        public string FreightTaxCode { get; set; }		
		
		[OpenNETCF.ORM.Field(AllowsNulls=false)]
        public double FreightNettAmount { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls=false)]
        public double FreightTaxAmount { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls=false)]
        public double FreightTotalAmount { get; set; }	
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double? CalculatedWeight { get; set; }		
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double? CalculatedVolume { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double? PickedWeight { get; set; }		
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double? PickedVolume { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double? ActualWeight { get; set; }		
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double? ActualVolume { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public int? NoOfShippingPieces { get; set; }		
		
		[OpenNETCF.ORM.Field(Length = 255, AllowsNulls = true)]
        public string DeliveryNotes { get; set; }
		
		[OpenNETCF.ORM.Field(Length = 20, AllowsNulls=false)]
        public string PickPrintStatus { get; set; }
		
		[OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string PickListPrintedBy { get; set; }
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? PickPrintDateAndTime { get; set; }
		
        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls=false)]
        public string PickedStatus { get; set; }

        [OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string PickedBy { get; set; }

        [OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? PickedDateAndTime { get; set; }

        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls = false)]
        public string PackedStatus { get; set; }

        [OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string PackedBy { get; set; }

        [OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? PackedDateAndTime { get; set; }

        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls=false)]
        public string LabelPrintStatus { get; set; }
		
		[OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string LabelPrintedBy { get; set; }

        [OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? LabelPrintDateAndTime { get; set; }

        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls=false)]
        public string DeliveryPrintStatus { get; set; }
		
		[OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string DeliveryPrintedBy { get; set; }

        [OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? DeliveryPrintDateAndTime { get; set; }
		
		[OpenNETCF.ORM.Field(Length = 20, AllowsNulls=false)]
        public string ShippingStatus { get; set; }
		
		[OpenNETCF.ORM.Field(Length = 30, AllowsNulls = true)]
        public string ShippingBy { get; set; }

        [OpenNETCF.ORM.Field(AllowsNulls = true)]
        public DateTime? ShippingDateAndTime { get; set; }
        
        [OpenNETCF.ORM.Field(Length=15, AllowsNulls=true)]
        public string InvoiceNumber { get; set; } 

        [OpenNETCF.ORM.Field(Length = 50, AllowsNulls = true)]
        public string SiteName { get; set; }		
		
		[OpenNETCF.ORM.Field(AllowsNulls = true)]
        public double SysUniqueId { get; set; }
		
        /// <summary>
        /// Builds the compact 'order(delivery)' form with no space; for example, order SO1 and
        /// delivery 12 give 'SO1(12)'. ParseFullOrderName reads this form back.
        /// </summary>
        public static string CreateFullOrderName(string order, int delivery)
        {
            return string.Format("{0}({1})", order, delivery);
        }

        /// <summary>
        /// Splits at the last '(' so the order part may itself contain parentheses. 'SO1 (12)'
        /// gives order 'SO1' after trimming and delivery 12, so the spaced form from GetOrderNumber
        /// is accepted too. Input that is null, does not end in ')', lacks '(' or has a non-integer
        /// inside is logged and rethrown as a generic exception naming the input.
        /// </summary>
        public static void ParseFullOrderName(string fullorder, out string order, out int delivery)
        {
            try
            {
                if (fullorder.EndsWith(")"))
                {
                    var pos = fullorder.LastIndexOf('(');

                    if (pos != -1)
                    {
                        // Length minus pos minus 2 skips both the '(' and the trailing ')'; for
                        // 'SO1(12)' pos is 3, giving Substring(4, 2) = '12'.
                        var deliveryPart = fullorder.Substring(pos + 1, fullorder.Length - pos - 2);
                        var orderPart = fullorder.Substring(0, pos).Trim();
                        delivery = int.Parse(deliveryPart);
                        order = orderPart;
                        return;
                    }

                }
                // Reached only for malformed input, so the catch below logs it and replaces it
                // with the descriptive message.
                throw new Exception();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                throw new Exception("Invalid order specified " + fullorder);
            }
        }

        public SalesDeliveryHeader()
            : base(
                DbStores.DataStore.DispatchDbStore, DbStores.PickStore.DispatchPickStore,
                new SalesDeliveryUiConfiguration(),
                typeof(DispatchPickLines)
                )
        {
            // Packing is required only when carton labels are enabled; IsValidPick checks this
            // flag.
            needsPacking = ProgramSettings.Instance.Dispatch_UseCartonLabels;

        }

        public override string GetDescription()
        {
            return "Order for " + this.DeliveryCustomer;
        }

        public override string GetRequiredByDate()
        {
            return Util.FormatDate(RequiredDate);
        }

        public override string GetOrderNumber()
        {
            return string.Format("{0} ({1})", OrderNumber, DeliveryNo);
        }

        public override string GetNotes()
        {
            return this.DeliveryNotes;
        }

        protected override void OnAfterSubmit()
        {
            base.OnAfterSubmit();
            // Runs after the base submit completes and removes this delivery's header row from its
            // data store by primary key.
            DbStores.Stores[this.DataStore].Delete<SalesDeliveryHeader>(DeliveryNo);
        }

        public override void ResetPickings()
        {
            var timer = new PTimer(this, "ResetPickings");
            try
            {
                base.ResetPickings();
                // Pick lines are matched on the spaced 'order (delivery)' text from
                // GetOrderNumber, not on OrderNumber alone.
                this.GetPickStore().Store.Delete<DispatchPickLines>("OrderNumber", GetOrderNumber());
            }
            finally
            {
                timer.Stop();
            }

        }

        internal IEnumerable<string> Categories { get
            {
                var timer = new PTimer(this, "Categories");
                try
                {
                    // ToArray forces evaluation inside the try, so the timer measures the full
                    // work. The result holds each distinct category once, including null when a
                    // line has no category.
                    return DeliveryLines.Select(t => t.Category).Distinct().ToArray();
                }
                finally
                {
                    timer.Stop();
                }
        }}
        
        [OpenNETCF.ORM.Reference(typeof(SalesDelLines), "DeliveryNo", ReferenceType = OpenNETCF.ORM.ReferenceType.OneToMany)]
        internal SalesDelLines[] DeliveryLines { get; set; }

        public override IEnumerable<IPickableLine> GetLines()
        {
            System.Collections.IEnumerable array;
            if (String.IsNullOrEmpty(PickCategory))
            {
                // With no category set, every delivery line is returned and the cache is left
                // untouched.
                array = DeliveryLines;
            }else{
                if (_categoryLines == null)
                {
                    // Built once per category value; the PickCategory setter clears it, so a
                    // change never reuses another category's lines.
                    _categoryLines = DeliveryLines.Where(a => a.Category == PickCategory).ToArray();
                }
                array = _categoryLines;
            }
            // Both sources are SalesDelLines arrays, cast lazily to the line interface.
            return array.Cast<IPickableLine>();
        }

        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            var timer = new PTimer(this, "GetFilteredLines");
            try
            {
                // Snapshots the lines into an array before filtering and sorting.
                IEnumerable<SalesDelLines> array = GetLines().ToArray().Cast<SalesDelLines>();

                // When the UI filter is on, completed lines are hidden from the list.
                if (uiConfiguration.FilterApplied)
                {
                    array = array.Where(
                         a => !a.IsCompleted()
                     );
                }

                // Any Dispatch_SortLines value other than the three names tested falls back to the
                // default location sequence, then LineCode. Only that fallback is materialised
                // here; the other branches return deferred queries whose sorting runs when the
                // caller enumerates them, after the timer has stopped.
                if (
                    ProgramSettings.Instance.Dispatch_SortLines == "LineNumber"
                )
                {
                    // Lines without a number sort as if numbered 0.
                    return (from o in array orderby o.LineNumber ?? 0 select o).Cast<IPickableLine>();
                }
                else if (
                    ProgramSettings.Instance.Dispatch_SortLines == "AvailableLocationSequence"
                )
                {

                    // Sorts by the sequence of the next pick location the item master gives for
                    // this line, breaking ties by LineCode.
                    return (from o in array orderby o.GetItemMaster().GetNextPickLocationSequence( o ) , o.LineCode select o).Cast<IPickableLine>();
                }
                else if (
                    ProgramSettings.Instance.Dispatch_SortLines == "ItemCode"
                )
                {
                    // Orders by GetLineCode only; because LINQ ordering is stable, ties keep the
                    // filtered order.
                    return (from o in array orderby o.GetLineCode() select o).Cast<IPickableLine>();
                }
                else
                {
                    // order lines by location sequence
                    return (from o in array orderby o.GetItemMaster().GetDefaultLocationSequence(), o.LineCode select o).Cast<IPickableLine>().ToArray();
                }
            }
            finally
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Replaces the base validation entirely. The only rule here is that, with packing enabled,
        /// a carton must be open before any pick; otherwise MissingCartonException is thrown.
        /// </summary>
        public override void IsValidPick(IPick p)
        {
            var timer = new PTimer(this, "IsValidPick");
            try
            {
                if (needsPacking && String.IsNullOrEmpty(GetCurrentCarton()))
                    throw new MissingCartonException();

            }
            finally
            {
                timer.Stop();
            }
        }

        /**
         * Retrieve line categories after calling BasePickableOrder.Initialise()
         */
        public override void Initialise()
        {
            var timer = new PTimer(this, "Initialise");
            try
            {
                // Clearing the category also drops the cached filtered lines, so anything base
                // initialisation reads through GetLines sees every delivery line. Restoring the
                // category afterwards clears the cache again, so the filtered set is rebuilt from
                // the refreshed categories.
                var oldPickCategory = PickCategory;
                PickCategory = null;
                base.Initialise();
                // Runs over all delivery lines, not the filtered ones, since PickCategory is still
                // cleared at this point.
                updateLineCategories(DeliveryLines);
                PickCategory = oldPickCategory;

                // Invariant culture keeps the delivery number as plain digits whatever the device
                // locale.
                LoadCartons(DeliveryNo.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            finally
            {
                timer.Stop();
            }

        }

        public override bool IsOrderBarcode(string barcode)
        {
            // Matches the delivery number as text or the exact order number. Here ToString uses
            // the current culture, unlike the invariant formatting in Initialise.
            if (barcode == this.DeliveryNo.ToString()) return true;
            if (barcode == this.OrderNumber) return true;

            return false;
        }

        /**
         * updates the Category field of each line with the correct category
         * because we can't add a Reference attribute to existing classes with that info
         */
        private void updateLineCategories(IEnumerable<SalesDelLines> lines)
        {
            // Loads every LineCategory row once. Each line then takes the PickCategory of the
            // first row whose LineId equals its SysUniqueId, or null when none matches.
            var orderLinesCategories = DbStores.Stores[this.DataStore].Select<LineCategory>().ToArray();

            foreach (SalesDelLines l in lines)
            {
                l.Category = orderLinesCategories.Where(c => c.LineId == l.SysUniqueId).Select(c => c.PickCategory).FirstOrDefault();
            }
        }
    }
}
