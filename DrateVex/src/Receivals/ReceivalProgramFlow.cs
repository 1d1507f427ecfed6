/*
 * Drives purchase-order receiving as a small state machine. It loads orders from the local receive
 * store and lets the user pick or scan one. It then settles the receiving location from the
 * Receiving_Location setting, opens the line form and returns to the list. The list form calls
 * back into this class to confirm selections, reload from the server and match scanned order
 * numbers. The loop ends when the list is left without a choice, when a configured location cannot
 * be decoded, or when an exception is passed to the parent form.
 */
using DrateVex.Common;
using DrateVex.DataComms;
using DrateVex.Model;
using DrateVex.Config;
using OpenNETCF.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DrateVex.Receivals
{
    internal class ReceivalProgramFlow
    {
        const DbStores.DataStore DataStore = DbStores.DataStore.ReceiveDbStore;
        /// <summary>
        /// The state field starts at LoadOrders, the enum's first value, so each run loads before
        /// showing anything; after that the cycle is ShowOrders, SelectDestinationLocation,
        /// ProcessOrder and back to ShowOrders.
        /// </summary>
        private enum State
        {
            LoadOrders,
            ShowOrders,
            SelectDestinationLocation,
            ProcessOrder
        }

        private readonly FormBase _parent;
        /// <summary>
        /// Shared between Execute and the list callbacks; each reload replaces it so the next
        /// display shows fresh data.
        /// </summary>
        private IEnumerable<object> _orders;

        private PurchaseHeader _currentOrder;
        private State _state;

        internal ReceivalProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        internal void Execute()
        {
            try
            {
                while (true)
                {
                    switch (_state)
                    {
                        case State.LoadOrders:
                            _parent.ProgressMessage = "Loading Orders...";
                            _orders = Load();
                            _parent.ProgressMessage = "";
                            _state = State.ShowOrders;
                            continue;
                        case State.ShowOrders:
                            // A null result means the list was closed without a selection, which
                            // ends the flow.
                            _currentOrder = (PurchaseHeader)Select();
                            if (_currentOrder == null)
                                return;
                            _parent.ProgressMessage = "Loading Order.\nPlease Wait...";
                            _currentOrder.Initialise();
                            _parent.ProgressMessage = "";
                            _state = State.SelectDestinationLocation;
                            continue;
                        case State.SelectDestinationLocation:
                            var loc = ProgramSettings.Instance.Receiving_Location;
                            LocationMaster location;
                            // A prompt setting asks the user; cancelling still proceeds to
                            // processing, only without a location set on the order.
                            if (LocationHelper.IsPromptLocation(loc))
                            {
                                location = LocationHelper.SelectLocation("Select Rcv. Location");
                                if (location != null)
                                {
                                    _currentOrder.SetCurrentLocation(location);
                                    _state = State.ProcessOrder;
                                    continue;
                                }
                                _state = State.ProcessOrder;
                                continue;
                            }
                            if (LocationHelper.IsDefaultLocation(loc))
                            {
                                _state = State.ProcessOrder;
                                continue;
                            }
                            // Default, empty and order-location settings go straight to processing
                            // without setting a location on the order.
                            if (loc == "" || LocationHelper.IsOrderLocation(loc))
                            {
                                _state = State.ProcessOrder;
                                continue;
                            }
                            // Any other value is treated as a coded location; if it cannot be
                            // decoded the flow stops and shows the configured value in an error.
                            location = LocationHelper.Decode(loc);
                            if (location == null)
                            {
                                FormMessage.Error(string.Format("Incorrect receive location has been configured! \nL/C:{0}", loc), 5);
                                return;
                            }
                            _currentOrder.SetCurrentLocation(location);
                            _state = State.ProcessOrder;
                            continue;
                        case State.ProcessOrder:
                            ProcessOrder();
                            _state = State.ShowOrders;
                            continue;
                    }
                }

            }
            catch (Exception e)
            {
                _parent.HandleException(e);
            }
        }

        private object Select()
        {
            var frm = new FormSelect();
            frm.OnObjectSelected += OnOrderSelected;
            frm.OnReloadObjects += OnReloadOrders;
            frm.OnBarcodeScanned += OnPurchaseOrderBarcodeScanned;
            frm.SyncEnabled = true;
            return frm.Execute("SELECT PURCHASE ORDER", _orders);
        }

        /// <summary>
        /// Any chosen row closes the list and returns its order.
        /// </summary>
        private ResultListSelect OnOrderSelected(object sender, System.Windows.Forms.ListViewItem lvi, object selectedOrder)
        {
            return ResultListSelect.SelectAndReturn;
        }

        /// <summary>
        /// Fetches the receive store from the server, then reloads it locally; on failure the
        /// previous list is returned unchanged.
        /// </summary>
        private IEnumerable<object> OnReloadOrders(object sender)
        {
            FormBase f = null;
            try
            {
                f = sender as FormBase;
                if (f != null)
                    f.ProgressMessage = "Refreshing Orders...";
                DataComms.DataComms.Instance.GetData(DataStore);
                _orders = Load();
                if (f != null)
                    f.ProgressMessage = "";
            }
            catch (Exception e)
            {
                if (f != null)
                    f.HandleException(e);
                else
                {
                    FormMessage.Error(e.Message);
                    Log.Exception(e);
                }
            }
            return _orders;

        }

        /// <summary>
        /// Compares order numbers ignoring case and surrounding spaces, so scanning " po123 "
        /// matches PO123. Rows checked before the match are deselected; without a match the list
        /// stays open.
        /// </summary>
        private ResultListSelect OnPurchaseOrderBarcodeScanned(object sender, ListView lv, string barcode, string symbology)
        {
            foreach (ListViewItem lvi in lv.Items)
            {
                var orderInItem = (PurchaseHeader)lvi.Tag;
                if (orderInItem.OrderNumber.ToUpper().Trim() == barcode.ToUpper().Trim())
                {
                    lvi.Selected = true;
                    return ResultListSelect.SelectAndReturn;
                }
                lvi.Selected = false;
            }
            return ResultListSelect.DoNothing;
        }

        /// <summary>
        /// Reads every purchase header from the local receive store and casts each one to object
        /// for the generic list form.
        /// </summary>
        private IEnumerable<object> Load()
        {
            var store = (OpenNETCF.ORM.DataStore<SqlEntityInfo>)DbStores.Stores[DataStore];
            var orders = store.Select<PurchaseHeader>(false);
            return orders.Cast<object>();
        }

        /// <summary>
        /// The line form's result is ignored; the list is reloaded either way so the changes show
        /// on return.
        /// </summary>
        private void ProcessOrder()
        {
            var frm = new FormPickLines();
            frm.Execute("Receive Order " + _currentOrder.OrderNumber, _currentOrder);
            _orders = Load();
        }
    }
}
