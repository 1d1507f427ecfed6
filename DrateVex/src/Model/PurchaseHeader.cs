/*
 * Describes a purchase order being received on the device, stored through the ORM attributes and
 * built on BasePickableOrder. The constructor ties it to the receive data store and the purchase
 * pick store, with receival UI settings and ReceivalPickLines as the pick record type. Lines and
 * allocations hang off the header as master-detail records joined on OrderNumber. The overrides
 * supply list text, sorted and filtered lines and receipt-worded prompts, falling back to the base
 * class for any other message, and drop the header from the local store once a submit finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Config;
using DrateVex.Common;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity]
    public class PurchaseHeader : BasePickableOrder
    {
        /// <summary>
        /// Primary key, unique and required, at most 15 characters; the detail references join on
        /// it and OnAfterSubmit deletes by it.
        /// </summary>
        [Field(Length = 15, AllowsNulls = false, RequireUniqueValue = true, IsPrimaryKey = true)]
        public string OrderNumber { get; set; }

        [Field(Length = 20, AllowsNulls = false)]
        public string OrderStatus { get; set; }

        [Field(AllowsNulls = true)]
        public DateTime? OrderDate { get; set; }

        [Field(AllowsNulls = true)]
        public DateTime? RequiredDate { get; set; }


        [Field(Length = 100, AllowsNulls = true)]
        public string OrderDescription { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string OrderType { get; set; }

        [Field(Length = 50, AllowsNulls = true)]
        public string Supplier { get; set; }

        /// <summary>
        /// Detail rows whose OrderNumber equals this header's; GetLines hands this array out
        /// unchanged.
        /// </summary>
        [Reference(typeof(PurchaseLines), "OrderNumber", ReferenceType.MasterDetail)]
        internal PurchaseLines[] PurchaseLines { get; set; }

        [Reference(typeof(PurchaseAllocations), "OrderNumber", ReferenceType.MasterDetail)]
        internal PurchaseAllocations[] PurchaseAllocations { get; set; }

        public PurchaseHeader()
            : base(DbStores.DataStore.ReceiveDbStore, DbStores.PickStore.PurchasePickStore, new ReceivalUiConfiguration(), new Type[]{typeof(ReceivalPickLines)})
        {
            // Receipts skip packing and are not checked against stock, so any received quantity is
            // allowed by inventory.
            this.needsPacking = false;
            this.validatePicksAgainstInventory = false;
        }

        public override string GetDescription()
        {
            // Two spaces follow "From"; a null Supplier gives just "From  ", since string
            // concatenation treats null as empty.
            return "From  " + this.Supplier;
        }

        public override string GetRequiredByDate()
        {
            return Util.FormatDate(this.RequiredDate);
        }

        public override string GetOrderNumber()
        {
            return OrderNumber;
        }

        protected override void OnAfterSubmit()
        {
            base.OnAfterSubmit();

            // After a successful submit the order is removed from the local store, so it will not
            // be listed again until it is downloaded once more.
            DbStores.Stores[this.DataStore].Delete<PurchaseHeader>(this.OrderNumber);
        }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return this.PurchaseLines;
        }

        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            // Each line is cast back to PurchaseLines so its LineNumber and LineCode can be used
            // as sort keys.
            IEnumerable<PurchaseLines> result = this.GetLines().Cast<PurchaseLines>();

            // The completion filter runs before sorting, so every sort option sees only the lines
            // that stay visible.
            if (this.uiConfiguration.FilterApplied)
            {
                result = result.Where(a => !a.IsCompleted());
            }

            // The Receive_SortLines setting picks the line order: "LineNumber", "LocationSequence"
            // or "ItemCode". Any other value falls back to location sequence.
            if (ProgramSettings.Instance.Receive_SortLines == "LineNumber")
            {

                // Lines with no line number sort as 0, ahead of numbered lines.
                result = result.OrderBy(o => o.LineNumber ?? 0);

                return result.Cast<IPickableLine>();

            }

            if (ProgramSettings.Instance.Receive_SortLines == "LocationSequence")
            {
                // LINQ OrderBy is stable, so lines sharing a receipt location sequence keep their
                // stored order.
                result = result.OrderBy(o => o.GetItemMaster().GetReceiptLocationSequence());

                return result.Cast<IPickableLine>();

            }


            if (ProgramSettings.Instance.Receive_SortLines == "ItemCode")
            {

                // The "ItemCode" setting sorts by LineCode, compared as strings.
                result = result.OrderBy(o => o.LineCode);

                return result.Cast<IPickableLine>();

            }
            //Default option -> Location Sequence

            result = result.OrderBy(o => o.GetItemMaster().GetReceiptLocationSequence());

            // Reached when the setting matches none of the three names, including null or
            // different casing.
            return result.Cast<IPickableLine>();
        }

        public override string GetMessage(OrderMessage msg)
        {
            // Only receipt-specific texts are handled here; any other message falls through to the
            // base class.
            switch (msg)
            {
                case OrderMessage.SubmitProgress:
                    {
                        // The progress text gets an extra "Order Completed!" line only when every
                        // receipt is complete; otherwise it just reports the upload.
                        if (!this.IsCompleted())
                        {
                            return "Uploading data.\nPlease wait...";
                        }

                        return "Order Completed!\nUploading data.\nPlease wait...";
                    }

                case OrderMessage.PromptBeforeSubmitIfNotCompleted:
                    return "The order has not been completed yet. Are you sure you would like to submit it?";

                case OrderMessage.PromptBeforeResetOrderPickings:
                    return "Reset all order receipts?";

                case OrderMessage.PromptBeforeResetLinePickings:
                    return "Reset receipt for the selected line?";

                case OrderMessage.PromptBeforeExitOrderWithPicks:
                    return "You have received one or more items, that have not been submited to server.\n\nSubmit them now?";

                case OrderMessage.SelectALine:
                    return "Please select a line first!";

                case OrderMessage.BarcodeNotInAOrder:
                    return "You are trying to receive something that is not ordered.\nPlease check the order.";

                case OrderMessage.ValidatingBarcode:
                    return "Validating barcode.\nPlease wait...";

                case OrderMessage.InvalidBarcode:
                    return "You have scanned a barcode that is not in the database.\nPlease contact administrator!";

                case OrderMessage.LineAlreadyCompleted:
                    return "Selected line is already completed!";

                case OrderMessage.CompleteLinePrompt:
                    // Takes four arguments in this order: line code, ordered qty, received qty,
                    // missing qty.
                    return "Complete {0} line?\nOrdered Qty: {1:0.00}\nReceive Qty: {2:0.00}\nMissing Qty: {3:0.00}";

                case OrderMessage.RefreshOrderPrompt:
                    return "Referesh the current order details?";

                case OrderMessage.PromptToAllowOverpick:
                    // Shown when a receipt would go over the ordered quantity, so the user can
                    // accept the over-receipt.
                    return "You are trying to receive more than it is required.\n\r\n\rAccept?";

                default:
                    return base.GetMessage(msg);
            }
        }
    }
}
