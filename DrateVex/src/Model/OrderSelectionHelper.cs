/*
 * Shows a selection form listing orders of type T, loads them once the form reports it is ready,
 * and returns the order the user taps or scans. Select wires four form events to private handlers.
 * The ready handler calls Load only while Orders is null, and the reload handler calls Download
 * with no order, which then calls Load. Tapping a row and scanning a matching barcode both end in
 * OnOrderSelected, where an optional OnOrderScannedOrSelected callback decides the outcome. Load
 * and Download show progress text when the sender is a FormBase, and report failures through an
 * error message and the log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrateVex.Common;
namespace DrateVex.Model
{
    /// <summary>
    /// The new() constraint lets Load and Download create a temporary T only to call LoadOrders or
    /// Download on it.
    /// </summary>
    class OrderSelectionHelper<T> where T : class, IPickableOrder, new()
    {
        /// <summary>
        /// Occurs when a selected or scanned order is tapped.
        /// </summary>
        internal delegate ResultListSelect OnOrderScannedOrSelectedEvent(object sender, T t);

        /// <summary>
        /// When no handler is attached, every tapped or scanned order is accepted with
        /// SelectAndReturn.
        /// </summary>
        internal OnOrderScannedOrSelectedEvent OnOrderScannedOrSelected;

        /// <summary>
        /// Stays null until the first successful Load. Because the ready handler tests for null, a
        /// later Select on the same instance does not call Load when its form becomes ready.
        /// </summary>
        public IEnumerable<T> Orders { get; private set; }

        string _title;

        public T Select(string title)
        {
            this._title = title;

            // The using block disposes the form once Execute returns, and Execute's result is
            // returned to the caller.
            using (FormSelect2 fs = new FormSelect2())
            {
                fs.OnObjectSelected += new FormSelect2.OnObjectSelectedHandler(OnOrderSelected);
                fs.OnReloadObjects += new EventHandler(this.OnReloadOrders);
                fs.OnBarcodeScanned += new FormSelect2.OnBarcodeEvent(OnOrderBarcodeScanned);
                fs.OnFormLoadedAndReady += new EventHandler(OnFormLoadedAndReady);
                fs.SyncEnabled = true;
                return fs.Execute<T>(this._title);
            }
        }

        void OnFormLoadedAndReady(object sender, EventArgs e)
        {
            if (this.Orders == null)
            {
                this.Load(sender);
            }
        }

        ResultListSelect OnOrderSelected(object sender, ListViewItem lvi, object selectedOrder)
        {
            // The order is cast with "as T", so an object of another type reaches the callback as
            // null.
            return this.OnOrderScannedOrSelected == null ? ResultListSelect.SelectAndReturn : this.OnOrderScannedOrSelected(sender, selectedOrder as T);
        }

        void OnReloadOrders(object sender, EventArgs e)
        {
            this.Download(sender, null);
        }

        ResultListSelect OnOrderBarcodeScanned(object sender, ListView lv, string barcode, string symbology)
        {
            // The scan is upper-cased and trimmed before each order's IsOrderBarcode check.
            barcode = barcode.ToUpper().Trim();

            // Rows are checked in list order, and the search stops at the first matching row. Rows
            // before the match are deselected, while rows after it keep their selection.
            foreach (ListViewItem lvi in lv.Items)
            {
                // Each row's Tag must be a BasePickableOrder or null; rows with a null tag are
                // skipped.
                var order = (BasePickableOrder)lvi.Tag;

                if (order != null && order.IsOrderBarcode(barcode))
                {
                    lvi.Selected = true;

                    return OnOrderSelected(sender, lvi, order);
                }
                else
                {
                    if (lvi.Selected)
                    {
                        lvi.Selected = false;
                    }
                }
            }

            // Reached only when no row matches the scan; the form is told to do nothing after the
            // error.
            FormMessage.Error("Invalid order scanned!\rTry to refresh the orders.");

            return ResultListSelect.DoNothing;
        }

        public void Load(object sender)
        {
            FormBase fb = null;

            try
            {
                fb = sender as FormBase;

                if (fb != null)
                {
                    fb.ProgressMessage = "Loading...";
                }

                // The new T is used only to call LoadOrders; it is not kept.
                var orders = new T();

                this.Orders = orders.LoadOrders<T>();

                // The list is refreshed only when the sender is a FormSelect2; any other sender
                // just gets Orders replaced.
                if (sender is FormSelect2)
                {
                    (sender as FormSelect2).Update<T>(this.Orders);
                }

                if (fb != null)
                {
                    fb.ProgressMessage = "";
                }
            }
            catch (Exception ex)
            {
                // Progress text is cleared on failure as well. Orders keeps whatever value it had
                // before the call.
                if (fb != null)
                {
                    fb.ProgressMessage = "";
                }

                FormMessage.Error(ex.Message);

                Log.Exception(ex);
            }
        }

        public void Download(object sender, T order)
        {
            FormBase fb = null;

            try
            {
                fb = sender as FormBase;

                if (fb != null)
                {
                    // A null order means a full refresh, and a non-null order means downloading
                    // that order's details.
                    fb.ProgressMessage = (order != null) ? "Downloading order details..." : "Refreshing...";
                }

                var o = new T();

                // For a refresh, null is passed as the order number.
                o.Download(order != null ? order.GetOrderNumber() : null);

                if (fb != null)
                {
                    fb.ProgressMessage = "";
                }

                // Reloads the list after a successful download; if Download throws, this step is
                // skipped.
                this.Load(sender);
            }
            catch (Exception ex)
            {
                if (fb != null)
                {
                    fb.ProgressMessage = "";
                }

                FormMessage.Error(ex.Message);

                Log.Exception(ex);
            }
        }
    }
}
