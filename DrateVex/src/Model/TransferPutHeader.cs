/*
 * A put-away order that follows a transfer pick. Its lines come from the pick header's lines that
 * have a picked quantity, and its inventory is built from the pick header's records instead of
 * from stock. Storage goes through the pick header's store, where the put-away's own records are
 * TransferPickLine rows carrying this order's number, so reads and deletes here filter on
 * OrderNumber. Initialise must run before lines or inventory are read, since both start empty.
 * CreatePics then copies the pick records to a chosen destination, and Submit only checks that
 * such records exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Config;
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity]
    public class TransferPutHeader : BasePickableOrder
    {
        [Field(Length = 15, AllowsNulls = false, IsPrimaryKey = true)]
        public string OrderNumber { get; set; }

        /// <summary>
        /// Required: GetPickStore, Initialise and CreatePics all dereference it.
        /// </summary>
        internal TransferPickHeader PickHeader { get; set; }

        /// <summary>
        /// Empty until Initialise runs, so GetLines yields nothing before then.
        /// </summary>
        IEnumerable<TransferPutLine> _lines = new TransferPutLine[] { };
        IEnumerable<Inventory> _inventory = new Inventory[] { };

        public TransferPutHeader(string order, TransferPickHeader pickHeader)
            : base(DbStores.DataStore.TransferDbStore, DbStores.PickStore.TransferPickStore, new TransferPutUiConfiguration(), new Type[]{typeof(TransferPickLine)})
        {
            this.OrderNumber = order;

            this.validatePicksAgainstInventory = true;

            this.PickHeader = pickHeader;
        }

        public override string GetOrderNumber()
        {
            return OrderNumber;
        }

        internal override IPickStore GetPickStore()
        {
            return PickHeader.GetPickStore();
        }

        public override IEnumerable<IPickableLine> GetLines()
        {
            return this._lines.Cast<IPickableLine>();
        }

        public override IEnumerable<IPickableLine> GetFilteredLines()
        {
            var lines = this.GetLines();

            // With the filter on, completed lines are dropped. The query is lazy, so completion is
            // checked each time the result is enumerated.
            if (this.uiConfiguration.FilterApplied)
            {
                lines = lines.Where(a => !a.IsCompleted());
            }

            return lines;
        }

        internal IEnumerable<Inventory> GetItemInventory(string itemCode)
        {
            // Matches on item code alone; colour, grade, size and the other fields are not
            // considered here.
            return this._inventory.Where(i => i.ItemCode == itemCode);
        }

        /// <summary>
        /// Clears this put-away's own records from the store it shares with the transfer picks,
        /// which stay.
        /// </summary>
        public override void ResetPickings()
        {
            GetPickStore().Store.Delete<TransferPickLine>("OrderNumber", this.GetOrderNumber());
        }

        public override void Submit()
        {
            // Throws NoItemsToTransferException when nothing has been put away; otherwise it
            // returns without further work.
            if (!this.GetPicks().Any())
            {
                throw new NoItemsToTransferException();
            }
        }

        internal IEnumerable<TransferPickLine> GetPicks()
        {
            return GetPickStore().Store.Select<TransferPickLine>("OrderNumber", this.GetOrderNumber());
        }

        internal override IEnumerable<IPick> GetItemPicks(string itemCode)
        {
            // Both filters apply together: this put-away's order number and the given item code.
            return GetPickStore().Store.Select<TransferPickLine>(
                                new FilterCondition("OrderNumber", this.GetOrderNumber()),
                                new FilterCondition("ItemCode", itemCode)).Cast<IPick>();
        }

        public override void Initialise()
        {
            // Only pick lines with a picked quantity above zero become put lines. For example, a
            // three-line transfer with one unpicked line yields two put lines. ToList keeps the
            // same TransferPutLine objects; without it, each enumeration would build new ones.
            this._lines = PickHeader.GetLines().

                Where(phline => phline.GetQtyPicked() > 0).

                Select(phline => new TransferPutLine(phline as TransferLine)).ToList();

            // Inventory is derived from the transfer's pick records, so per-item lookups reflect
            // what was picked.
            this._inventory = Inventory.CreateFromPicks(this.PickHeader.GetPicks().Cast<IPick>());

            // Called last, so the lines and inventory are already set when the base runs.
            base.Initialise();
        }

        /// <summary>
        /// Copies records only while this put-away has none, so repeated calls do not duplicate
        /// them. Each pick is copied with this order's number and the destination warehouse and
        /// location. Copies with zero quantity, as judged by ItemMaster.IsSame, are not stored.
        /// </summary>
        internal void CreatePics(LocationMaster destinationLocation)
        {
            if (!this.GetPicks().Any())
            {
                foreach (var i in this.PickHeader.GetPicks())
                {
                    var copy = i.Copy<TransferPickLine>();

                    // A fresh Id keeps the copy from clashing with the original pick row in the
                    // same store.
                    copy.Id = Counter.GenerateId();

                    copy.OrderNumber = this.OrderNumber;

                    copy.Location = destinationLocation.LocationCode;

                    copy.Warehouse = destinationLocation.WarehouseCode;

                    if (!ItemMaster.IsSame(copy.Qty, 0))
                    {
                        GetPickStore().Store.Insert(copy);
                    }
                }
            }
        }

        public override string GetMessage(OrderMessage msg)
        {
            switch (msg)
            {
                case OrderMessage.SubmitSuccess:
                    return "";

                case OrderMessage.SubmitProgress:
                    return "Operation completed!\nUploading...\nPlease wait...";

                case OrderMessage.PromptBeforeSubmitIfNotCompleted:
                    return "The put away has not been completed yet. Are you sure you want to submit it?";

                case OrderMessage.PromptBeforeResetOrderPickings:
                    return "Reset all put away items?";

                case OrderMessage.PromptBeforeResetLinePickings:
                    return "Reset put away for the selected line?";

                case OrderMessage.PromptBeforeExitOrderWithPicks:
                    return "You have got one or more picks, that have not been put away.\n\nSubmit picks now?";

                case OrderMessage.SelectALine:
                    return "Please select a line first!";

                case OrderMessage.BarcodeNotInAOrder:
                    return "You are trying to put away something that has not been picked.\nPlease check the pickings.";

                case OrderMessage.ValidatingBarcode:
                    return "Validating barcode.\nPlease wait...";

                case OrderMessage.InvalidBarcode:
                    return "You have scanned a barcode that is not in the database.\nPlease contact administrator!";

                case OrderMessage.LineAlreadyCompleted:
                    return "Selected line is already completed!";

                case OrderMessage.CompleteLinePrompt:
                    // Expects four format arguments; the last three are quantities shown with two
                    // decimals.
                    return "Complete {0} line?\nTransfer Qty: {1:0.00}\nPut Away Qty: {2:0.00}\nOutstanding Qty: {3:0.00}";

                default:
                    return base.GetMessage(msg);
            }
        }
    }
}
