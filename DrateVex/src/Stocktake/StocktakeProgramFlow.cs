/*
 * Runs the stocktake workflow as a loop over three states: load the stock counts, let the user
 * pick one from a list, then process it and return to the list. Selection uses FormSelect with
 * callbacks here for choosing, reloading from the server and matching a scanned barcode;
 * processing may ask for a location and then opens FormPickLines for the chosen count. The loop
 * ends when selection returns null, or when an exception reaches Execute, which hands it to the
 * parent form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;

namespace DrateVex.Stocktake
{
    internal class StocktakeProgramFlow
    {
        private readonly FormBase _parent;
        private StocktakeHeader[] _orders;
        private StocktakeHeader _currentOrder;
        /// <summary>
        /// Defaults to LoadOrders, the first enum value, so a new flow loads the counts before
        /// showing them.
        /// </summary>
        private State _state;

        internal StocktakeProgramFlow(FormBase parent)
        {
            _parent = parent;
        }

        private enum State
        {
            LoadOrders,
            ShowOrders,
            ProcessOrder
        }

        internal void Execute()
        {
            try
            {
                Util.CheckRequiredServerVersion("2.2.3.0", "Stocktake Module");
                while (true)
                {
                    switch (_state)
                    {
                        case State.LoadOrders:
                            _parent.ProgressMessage = "Loading Counts...";
                            _orders = new StocktakeHeader().LoadOrders<StocktakeHeader>();
                            _parent.ProgressMessage = "";
                            _state = State.ShowOrders;
                            continue;
                        case State.ShowOrders:
                            _currentOrder = (StocktakeHeader) Select();
                            if (_currentOrder == null)
                                return;
                            _state = State.ProcessOrder;
                            continue;
                        case State.ProcessOrder:
                            // break leaves only the switch, so ProcessOrder below runs.
                            break;
                        default:
                            continue;
                    }
                    ProcessOrder();
                    // Returns to the list without reloading; it shows _orders as last loaded or
                    // reloaded.
                    _state = State.ShowOrders;
                }
            }
            catch (Exception e)
            {
                _parent.HandleException(e);
            }
        }

        private object Select()
        {
            FormSelect form = new FormSelect();
            
            form.OnObjectSelected += OnOrderSelected;
            form.OnReloadObjects += OnReloadOrders;
            form.OnBarcodeScanned += OnOrderBarcodeScanned;
            form.SyncEnabled = true;
            
            // A null result makes Execute return and end the flow.
            object o = form.Execute("Select Stock Count", _orders);

            form.Dispose();

            return o;
        }

        private ResultListSelect OnOrderSelected(object sender, ListViewItem lvi, object selectedOrder)
        {
            return ResultListSelect.SelectAndReturn;
        }

        private IEnumerable<object> OnReloadOrders(object sender)
        {
            FormBase f = null;
            try
            {
                f = sender as FormBase;
                if (f != null)
                    f.ProgressMessage = "Downloading Stock Counts...";

                StocktakeHeader h = new StocktakeHeader();
                // If the download fails, _orders keeps its previous value, which is returned so
                // the list still has data.
                h.Download(null);

                _orders = h.LoadOrders<StocktakeHeader>();

                if (f != null)
                    f.ProgressMessage = "";
            }
            catch (Exception e)
            {
                if (f != null)
                    f.ProgressMessage = "";
                FormMessage.Error(e.Message);
                Log.Exception(e);
            }
            return _orders;
        }

        private ResultListSelect OnOrderBarcodeScanned(object sender, ListView lv, string barcode, string symbology)
        {
            // Items before the match are deselected and items after it are left as they were; with
            // no match DoNothing is returned.
            foreach (ListViewItem lvi in lv.Items)
            {
                StocktakeHeader o = (StocktakeHeader)lvi.Tag;
                if (o.IsOrderBarcode(barcode))
                {
                    lvi.Selected = true;
                    return ResultListSelect.SelectAndReturn;
                }
                lvi.Selected = false;
            }
            return ResultListSelect.DoNothing;
        }

        private void ProcessOrder()
        {
            try
            {
                // A non-default configured location makes the user pick one; no location returns
                // to the list without processing.
                if (LocationHelper.IsDefaultLocation(ProgramSettings.Instance.Stocktake_Location) == false)
                {
                    _currentOrder.SelectLocation();
                    if (_currentOrder.GetCurrentLocation() == null)
                        return;
                }

                _currentOrder.Initialise();

                DrateVex.Model.FormPickLines fpl = new DrateVex.Model.FormPickLines();
                fpl.Execute(" Stock Count " + _currentOrder.GetOrderNumber(), _currentOrder);
                fpl.Dispose();
            }
            catch (Exception e)
            {
                FormMessage.Error(e.Message);
                Log.Exception(e);
            }
        }
    }
}
