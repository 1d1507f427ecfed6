/*
 * Runs an interactive stock transfer as a state machine inside Execute, from choosing a source
 * location through picking, put-away and confirmation. A pick order and a put order built around
 * it are initialised first, and leftover put lines from an earlier run let the user resume at
 * put-away. Each loop pass performs one state's step and sets the next state, with the two orders
 * and chosen locations carried between steps in fields. On confirmation CreateTransactions pairs
 * put lines with pick lines into transfer lines carrying both source and destination. These are
 * stored in the put order's store and sent, and both orders' stores are then deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateVex.Model;
using DrateVex.Common;

namespace DrateVex.Transfer
{
    /// <summary>
    /// Keeps the current state, the two orders and the chosen source and destination locations, so
    /// each state step can read what earlier steps set.
    /// </summary>
    internal class TransferProgramFlow
    {

        /// <summary>
        /// Data store key passed with the source location text when loading data for the transfer.
        /// </summary>
        private const DrateVex.Model.DbStores.DataStore DataStore = DrateVex.Model.DbStores.DataStore.TransferDbStore;
        /// <summary>
        /// OrderNumber given to every generated transfer line; it is also the key used to delete
        /// earlier generated lines before new ones are inserted.
        /// </summary>
        private const string TransactionResult = "TRANSACTION_RESULT";
        /// <summary>
        /// Host form, used for progress messages and for handling errors raised during
        /// confirmation.
        /// </summary>
        private readonly FormBase _parent;

        /// <summary>
        /// Lines taken from the source location; also consulted for item masters when quantities in
        /// different units are matched.
        /// </summary>
        private TransferPickHeader _currentPickOrder;
        /// <summary>
        /// Put-away lines, created with the pick order passed in; both order fields are set to null
        /// once a transfer has been sent.
        /// </summary>
        private TransferPutHeader _currentPutOrder;

        private State _state;
        private LocationMaster _sourceLocation;
        private LocationMaster _destinationLocation;

        /// <summary>
        /// Pairs one put line with one pick line; Qty is the amount moved between them, expressed
        /// in the put line's unit.
        /// </summary>
        internal class PutPick
        {
            public TransferPickLine Pick;
            public TransferPickLine Put;
            public double Qty;
        } 

        internal TransferProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal void Execute()
        {
            try
            {
                // Default entry point, unless the user resumes an unfinished transfer below.
                _state = State.TransferFromSelectLocation;
                _parent.ProgressMessage = "Initialising transfer.\n\rPlease wait...";
                _currentPickOrder = new TransferPickHeader("TRANSFER_PICK");
                _currentPickOrder.Initialise();
                _currentPutOrder = new TransferPutHeader("TRANSFER_PUT", _currentPickOrder);
                _currentPutOrder.Initialise();

                _parent.ProgressMessage = "";
                // Put lines still present after initialisation mean a previous transfer was not
                // completed.
                if (_currentPutOrder.HasPicks())
                {
                    if (FormMessage.YesNo("The program has detected an uncompleted transfer.\nWould you like to continue previous transfer?"))
                    {
                        if (_currentPutOrder.HasPicks())
                        {
                            _state = State.TransferToDoPickings;
                        }
                    }
                    else
                    {
                        // Declining the resume clears both orders so the new transfer starts from
                        // empty lines.
                        _currentPickOrder.ResetPickings();
                        _currentPutOrder.ResetPickings();
                        _state = State.TransferFromSelectLocation;
                    }
                }

                // Leaves only through a return: the Exit state, a failed download, Back on the
                // source menu, or an exception reaching the outer catch.
                while (true)
                {
                    switch (_state)
                    {
                        case State.Exit:
                            return;
//-------------------------------------------
                        case State.TransferFromSelectLocation:
                            // A cancelled selection returns null, which sends the loop to Exit.
                            _sourceLocation = LocationHelper.SelectLocation("Select Pick Location");
                            _state = (_sourceLocation == null) ? State.Exit : State.DownloadData;
                            _currentPickOrder.SetCurrentLocation(_sourceLocation);
                            break;
//-------------------------------------------
                        case State.DownloadData:
                            try
                            {
                                _parent.ProgressMessage = "Loading data for transfer.\n\rPlease wait...";
                                DataComms.DataComms.Instance.GetData(DataStore, _sourceLocation.ToString());
                                if (!_currentPickOrder.AnyInventory())
                                {
                                    _parent.ProgressMessage = "";
                                    _state = State.TransferFromSelectLocation;
                                    // Caught by the catch just below, which shows the message,
                                    // logs it and returns, ending the whole flow rather than
                                    // offering another location.
                                    throw new LocationEmptyForTransferException();
                                }
                                _parent.ProgressMessage = "";
                                _state = State.TransferFromMenu;
                            }
                            catch (Exception ex)
                            {
                                _parent.ProgressMessage = "";
                                FormMessage.Error(ex.Message);
                                Log.Exception(ex);
                                return;
                            }
                            break;
//-------------------------------------------
                        case State.TransferFromMenu:
                            // The menu returns the index of the chosen option: 0 takes all stock,
                            // 1 lets the user pick items, anything else returns.
                            var fromChoice = FormMenuPrompt.Execute("Transfer From " + _sourceLocation.LocationCode,
                                                                 "All from the location|Transfer all items from the location.",
                                                                 "Individual Items|I will choose each item",
                                                                 "Back|Return to Main Menu.");
                            if (fromChoice == 0)
                            {
                                _parent.ProgressMessage = "Creating records.\n\rPlease wait...";
                                _currentPickOrder.Initialise();
                                _currentPickOrder.ResetPickings();
                                // Lines are rebuilt from scratch for the whole location; if none
                                // result, the location is treated as empty.
                                _currentPickOrder.CreateLocationPics();
                                _parent.ProgressMessage = "";
                                if (_currentPickOrder.GetPicks().Count() == 0)
                                {
                                    _state = State.TransferFromSelectLocation;
                                    // Not caught inside this case, so it reaches the outer catch
                                    // and Execute ends after showing the error.
                                    throw new LocationEmptyForTransferException();
                                }
                                _state = State.TransferToMenu;
                            }
                            else if (fromChoice == 1)
                            {
                                _currentPickOrder.Initialise();
                                _currentPickOrder.ResetPickings();
                                _state = State.TransferFromDoPickings;
                            }
                            else
                            {
                                return;
                            }
                            break;
//-------------------------------------------
                        case State.TransferFromDoPickings:
                            try
                            {
                                var pickForm = new FormPickLines();
                                var transferFromResult = pickForm.Execute("Transfer Pick",
                                                                       _currentPickOrder);
                                pickForm.Dispose();
                                // A true result means the pick list was accepted; a false one ends
                                // the flow.
                                _state = (transferFromResult) ? State.TransferToMenu : State.Exit;
                            }
                            catch (Exception ex)
                            {
                                FormMessage.Error(ex.Message);
                                _state = State.Exit;
                                Log.Exception(ex);
                            }
                            break;
//-------------------------------------------
                        case State.TransferToMenu:
                            var toChoice = FormMenuPrompt.Execute("Transfer To", 
                                                        "All to one location|Transfer all picked items to one location.",
                                                        "Multiple Locations|I will choose where each item goes.",
                                                        "Back|Return to Pick List.");
                            // Option 0 sends everything to one location, option 1 lets each item
                            // go to its own location, and any other choice returns to the pick
                            // list; every branch clears the put lines first.
                            if (toChoice == 0)
                            {
                                _currentPutOrder.ResetPickings();
                                _state = State.TransferToSelectLocation;
                            }
                            else if (toChoice == 1)
                            {
                                _parent.ProgressMessage = "Creating records.\n\rPlease wait...";
                                _currentPutOrder.ResetPickings();
                                _currentPutOrder.Initialise();
                                _state = State.TransferToDoPickings;
                            }
                            else
                            {
                                _parent.ProgressMessage = "Creating records.\n\rPlease wait...";
                                _currentPutOrder.ResetPickings();
                                _currentPutOrder.Initialise();
                                _state = State.TransferFromDoPickings;
                            }
                            _parent.ProgressMessage = "";
                            break;
//-------------------------------------------
                        case State.TransferToSelectLocation:
                            // The destination list drops only the exact source location: a
                            // location with the same code in another warehouse is still offered.
                            var fromLocation = _currentPickOrder.GetCurrentLocation();
                            _destinationLocation = LocationHelper.SelectLocation("Select Put Away Location", 
                                                    LocationHelper.Locations.Where(l => l.WarehouseCode != fromLocation.WarehouseCode
                                                    || l.LocationCode != fromLocation.LocationCode));
                            if (_destinationLocation != null)
                            {
                                _currentPutOrder.ResetPickings();
                                // Put lines for every picked item are created against the single
                                // chosen destination.
                                _currentPutOrder.CreatePics(_destinationLocation);
                                _state = State.Confirm;
                            }
                            else
                            {
                                _currentPutOrder.ResetPickings();
                                _state = State.TransferToMenu;
                            }
                            break;
//-------------------------------------------
                        case State.TransferToDoPickings:
                            var putForm = new FormPickLines();
                            var transferToResult = putForm.Execute("Transfer Put Away",
                                                    _currentPutOrder);
                            putForm.Dispose();
                            // Cancelling the put-away form returns to the destination menu instead
                            // of ending the transfer.
                            _state = (transferToResult) ? State.Confirm : State.TransferToMenu;
                            break;
//-------------------------------------------
                        case State.Confirm:
                            // Transactions are built once and reused on each confirmation retry;
                            // an unbalanced transfer throws here and reaches the outer catch.
                            var theTransactions = CreateTransactions();
                            // An exception keeps the state at Confirm, so after the host form
                            // handles it the same transactions are offered again.
                            while (_state == State.Confirm)
                            {
                                try
                                {
                                    if (DoConfirmation(theTransactions))
                                    {
                                        _parent.ProgressMessage = "Transfering.\n\rPlease wait...";
                                        SaveAndSendTransactions(theTransactions);
                                        // Deleting both stores after sending means the next
                                        // Execute finds no put lines and does not offer to resume.
                                        _currentPutOrder.GetPickStore().Delete();
                                        _currentPickOrder.GetPickStore().Delete();
                                        _currentPickOrder = null;
                                        _currentPutOrder = null;
                                        _parent.ProgressMessage = "";
                                        FormMessage.Success("Transfer completed successfully!");
                                        _state = State.Exit;
                                    }
                                    else
                                    {
                                        // Rejecting the list returns to the put-away form so
                                        // destinations can be changed; the transactions are
                                        // rebuilt on the next confirmation.
                                        _state = State.TransferToDoPickings;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _parent.HandleException(ex);
                                }
                            }
                            break;
//-------------------------------------------
                    }
                }
            }
            catch (Exception ex)
            { 
                _parent.ProgressMessage = "";
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
        }

        private enum State
        {
            TransferFromMenu,
            TransferFromSelectLocation,
            DownloadData,
            TransferFromDoPickings,
            TransferToMenu,
            TransferToSelectLocation,
            TransferToDoPickings,
            Confirm,
            Exit
        }

        /// <summary>
        /// Shows the transactions in a confirmation list and returns whether the user accepted
        /// them.
        /// </summary>
        private bool DoConfirmation(IEnumerable<TransferPickLine> transactions)
        {
            var form = new DrateVex.Common.FormConfirmList();
            var result = form.Execute("CHECK AND CONFIRM TRANSFER",
                                        transactions.Cast<object>());
            form.Dispose();
            return result;
        }

        private void SaveAndSendTransactions(IEnumerable<TransferPickLine> transactions)
        {
            var store = _currentPutOrder.GetPickStore().Store;
            // Generated lines are removed by their OrderNumber first, so a retry after a failed
            // send does not store them twice.
            store.Delete<TransferPickLine>("OrderNumber", TransactionResult);
            transactions.ToList().ForEach(store.Insert);
            // Sending follows the insert so the stored transactions go out with the put order.
            _currentPutOrder.SendPickings();
        }

        /// <summary>
        /// Returns one transfer line per source, destination and item combination, built by
        /// consuming put quantities against picked quantities in two passes and merging duplicates;
        /// it throws when any put quantity has no picked stock to match.
        /// </summary>
        private TransferPickLine[] CreateTransactions()
        {
            // Qty on these Copy results is decremented below as a running remainder.
            var picked = _currentPickOrder.GetPicks().Select(p => p.Copy<TransferPickLine>()).ToArray();
            var puts = _currentPutOrder.GetPicks().Select(p => p.Copy<TransferPickLine>()).ToArray();
            

            //this part allocates Pick and Put Lines had been similar and initialized by user. 
            var result = new List<PutPick>();
            foreach (var put in puts)
            {
                // First pass needs the same item and unit; for a 10 EA put with picks of 6 EA and
                // 8 EA it pairs 6 and then 4, leaving 4 on the second pick.
                var possiblePicked = picked.Where(p => PickHelper.Equals(p, put, PickHelper.Compare.IgnoreLocation) && p.Qty != 0);
                foreach (var pick in possiblePicked)
                {
                    if (put.Qty == 0)
                    {
                        break;
                    }
                    // Moves whatever both sides still hold; a pick is never drawn below zero here.
                    var item = new PutPick { Put = put, Pick = pick, Qty = Math.Min(put.Qty, pick.Qty) };
                    result.Add(item);
                    put.Qty -= item.Qty;
                    pick.Qty -= item.Qty;
                }
            }

            //In this step all unallocated put lines  are checked to find base quantity and put away quantity in other unites
            //already picked. In this method item master conversion try to make qtyies. for example 5 pks could be a put for
            // 50 exc left for all and pick is 125 exc left for all. this method will make some 
            //results could be some plits in pick and put lines.as the result 120 exc picked and 25 exc 
            //left for all as pick lines and 2 pks put away for 20 exc and one moire pk for 5 exc as a put

            foreach (var put in puts)
            {
                // Puts fully covered in the first pass are skipped.
                if (put.Qty == 0)
                {
                    continue;
                }
                // Unit conversion uses the item master of the first pick-order line whose code
                // matches the put's item code.
                var itemMaster =
                    _currentPickOrder.GetLines().Where(im => put.ItemCode == im.GetLineCode()).Select(im => im.GetItemMaster()).FirstOrDefault();
                // Second pass also ignores the unit, so a put in boxes can draw from a pick
                // counted in single units.
                var possiblePicked = picked.Where(p => PickHelper.Equals(p, put, PickHelper.Compare.IgnoreLocation | PickHelper.Compare.IgnoreUnit) && p.Qty != 0);
                foreach (var pick in possiblePicked)
                {
                    // IsSame is used instead of exact equality because converted quantities may
                    // leave small fractional remainders.
                    if (ItemMaster.IsSame(pick.Qty, 0))
                    {
                        continue;
                    }
                    if (ItemMaster.IsSame(put.Qty, 0))
                    {
                        break;
                    }
                    var item = new PutPick { Put = put, Pick = pick };
                    // Both sides are compared in base units; if a box holds 12, a 2 BOX put (24)
                    // against a 30 EA pick gives 24, so the pair moves 2 BOX and the pick drops to
                    // 6 EA.
                    var baseQty = Math.Min(itemMaster.GetBaseQty(pick), itemMaster.GetBaseQty(put) );
                    item.Qty = itemMaster.GetUnitQty(put.ItemUnit, baseQty);
                    put.Qty -= item.Qty;
                    // Each side is reduced in its own unit by the same base amount, keeping the
                    // remainders consistent.
                    pick.Qty -= itemMaster.GetUnitQty( pick.ItemUnit, baseQty );
                    result.Add(item);
                }
            }


            // Any put line still holding quantity after both passes had no matching picked stock;
            // the transfer is refused rather than sent unbalanced. A remainder left by unit
            // conversion counts as zero, as in the passes above.
            var unmatchedPuts = puts.Where(p => !ItemMaster.IsSame(p.Qty, 0));
            if (unmatchedPuts.Count() != 0 )
            {
                throw new Exception("Internal Error Material quantity for Picked and Put Away is not equal");
            }

            // Each pair becomes a line copied from the put, with the put's location as destination
            // and the pick's location as source.
            var transactions = new List<TransferPickLine>();
            foreach (var putPick in result)
            {
                var transaction = putPick.Put.Copy<TransferPickLine>();
                transaction.OrderNumber = TransactionResult;
                // Each generated line gets a new id, so lines copied from the same put do not
                // share one.
                transaction.Id = Counter.GenerateId();
                transaction.DestinationLocation = putPick.Put.Location;
                transaction.DestinationWarehouse = putPick.Put.Warehouse;
                transaction.Location = putPick.Pick.Location;
                transaction.Warehouse = putPick.Pick.Warehouse;
                // Quantity stays in the put line's unit, since that is the unit copied onto the
                // transaction.
                transaction.Qty = putPick.Qty;
                transactions.Add(transaction);
            }

            // Lines equal in every compared field and sharing a destination are merged into the
            // first one: for example 4 and 2 become one line of 6, and the second drops to zero.
            for (var i = 0; i < transactions.Count; i++)
            {
                // Lines already merged into an earlier one are skipped as merge targets.
                if (transactions[i].Qty == 0)
                {
                    continue;
                }
                for (var j = i + 1; j < transactions.Count; j++)
                {
                    if (!PickHelper.Equals(transactions[i], transactions[j], PickHelper.Compare.IgnoreNone)
                        || transactions[i].DestinationLocation != transactions[j].DestinationLocation
                        || transactions[i].DestinationWarehouse != transactions[j].DestinationWarehouse)
                    {
                        continue;
                    }
                    transactions[i].Qty += transactions[j].Qty;
                    transactions[j].Qty = 0;
                }
            }
            // Zero-quantity lines left by merging are dropped from the result.
            return transactions.Where(t => t.Qty != 0).ToArray();
        }
    }
}
