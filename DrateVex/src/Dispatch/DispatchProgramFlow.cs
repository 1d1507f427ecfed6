/*
 * Runs the delivery-order dispatch flow: an order selection helper shows the order list and calls
 * OnOrderSelected whenever an order is scanned or chosen. That callback downloads and initialises
 * the order. It then optionally insists on carton labels, asks for a category, locks the order,
 * opens the picking form and asks for volumetric details, with each step switched by a
 * ProgramSettings flag. In split-by-category mode the order is downloaded again after each pick,
 * and the loop repeats until no categories remain.
 */
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.DataComms;
using DrateVex.Model;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DrateVex.Dispatch
{
    internal class DispatchProgramFlow
    {
        /// <summary>
        /// Created in Execute and reused by OnOrderSelected for every download, so Execute must run
        /// before the callback fires.
        /// </summary>
        private OrderSelectionHelper<SalesDeliveryHeader> _orderHelper;

        internal void Execute()
        {
            try
            {
                _orderHelper = new OrderSelectionHelper<SalesDeliveryHeader>();
                // Subscribed before Select is called, so scans and selections made in the list
                // reach OnOrderSelected.
                _orderHelper.OnOrderScannedOrSelected += OnOrderSelected;
                _orderHelper.Select("SELECT DELIVERY ORDER");
            }
            catch (Exception e)
            {
                FormMessage.Error(e.Message);
            }
        }

        /// <summary>
        /// Always returns DoNothing, so the selection list stays open after each order, whatever
        /// happened to it.
        /// </summary>
        internal ResultListSelect OnOrderSelected(object sender, SalesDeliveryHeader currentOrder)
        {
            FormSelect2 frm = sender as FormSelect2;
            _orderHelper.Download(sender, currentOrder);
            currentOrder.Initialise();
            // When labels are required, cancelling the label form drops back to the list without
            // picking.
            if (ProgramSettings.Instance.Dispatch_PrintCartonLabels && PrintCartonLabels(currentOrder) == false)
                return ResultListSelect.DoNothing;
            bool success = false;
            // In a do-while, continue jumps to the condition, so the body repeats only when split
            // picking by category is on; otherwise it runs once.
            do
            {
                if (ProgramSettings.Instance.Dispatch_SplitPickingByCategory)
                {
                    string category = SelectCategory(currentOrder.Categories);
                    if (string.IsNullOrEmpty(category))
                        return ResultListSelect.DoNothing;
                    currentOrder.PickCategory = category;
                }
                // Declining to share a lock re-prompts for a category in split mode, since another
                // category may be free; otherwise the order is abandoned.
                if (ProgramSettings.Instance.Dispatch_LockOrders && LockOrder(frm, currentOrder) == false)
                {
                    if (ProgramSettings.Instance.Dispatch_SplitPickingByCategory)
                        continue;
                    return ResultListSelect.DoNothing;
                }
                success = ProcessOrder(currentOrder);
                if (success && ProgramSettings.Instance.Dispatch_PromptForVolumetricInfo)
                {
                    EnterVolumetricInfo(currentOrder);
                }
                if (success && ProgramSettings.Instance.Dispatch_SplitPickingByCategory)
                {
                    // Re-downloading refreshes the order so picked categories drop out. For
                    // example, with categories A and B, picking A leaves B, so the loop asks
                    // again; once none remain, or the order has left the list, the flow returns.
                    _orderHelper.Download(frm, currentOrder);
                    var refreshedOrder = _orderHelper.Orders.Where(t => currentOrder.OrderNumber == t.OrderNumber).FirstOrDefault();
                    if (refreshedOrder == null)
                        return ResultListSelect.DoNothing;
                    currentOrder = refreshedOrder;
                    currentOrder.Initialise();
                    if (currentOrder.Categories.Any())
                        continue;
                    return ResultListSelect.DoNothing;
                }
            }
            while (ProgramSettings.Instance.Dispatch_SplitPickingByCategory);
            // Reached only in single-pass mode, because in split mode the loop exits only through
            // a return.
            if (success)
                _orderHelper.Download(frm, null);
            return ResultListSelect.DoNothing;
        }

        private string SelectCategory(System.Collections.Generic.IEnumerable<string> categories)
        {
            var frm = new FormSelect2 { SyncEnabled = false };
            frm.Update(categories);
            var result = frm.Execute<string>("SELECT CATEGORY");
            frm.Dispose();
            return result;
        }

        /// <summary>
        /// Reopens the label form until the order has at least one carton; returns false only when
        /// the user cancels the form.
        /// </summary>
        private bool PrintCartonLabels(SalesDeliveryHeader currentOrder)
        {
            while (true)
            {
                using (var frm = new FormPrintLabels())
                    if (frm.Execute(currentOrder) == false)
                        return false;
                // The new cartons are on the server: the order is downloaded again to see them.
                currentOrder.RefreshDataStore();
                if (currentOrder.GetCartons().Any())
                    break;
                FormMessage.Error("You must have carton labels printed before picking!");
            }
            return true;
        }

        /// <summary>
        /// An empty lock owner or the current user's own name means no prompt, while another user's
        /// name asks for confirmation. Whenever this returns true the lock has been requested for
        /// the order and its current pick category.
        /// </summary>
        private bool LockOrder(FormBase frm, SalesDeliveryHeader currentOrder)
        {
            frm.ProgressMessage = "Checking if order/category is in use...";
            var lockedUser = DataComms.DataComms.Instance.GetOrderLockState(currentOrder, currentOrder.PickCategory);
            frm.ProgressMessage = "";
            if (lockedUser != "" && lockedUser != DataComms.DataComms.Instance.CurrentUser)
            {
                var result = FormMessage.YesNo("This order/category is already in use by " + lockedUser + "\nContinue?");
                if (result == false)
                    return false;
            }
            frm.ProgressMessage = "Acquiring lock.\nPlease wait...";
            DataComms.DataComms.Instance.LockOrder(currentOrder, currentOrder.PickCategory);
            frm.ProgressMessage = "";
            return true;
        }


        private void EnterVolumetricInfo(SalesDeliveryHeader currentOrder)
        {
            try
            {
                var form = new FormEnterVolume();
                form.Execute(currentOrder);
                form.Dispose();
            }
            catch (Exception e)
            {
                FormMessage.Error(e.Message);
                Log.Exception(e);
            }
        }

        /// <summary>
        /// An exception is shown, logged and counted as failure, so no volumetric prompt or
        /// re-download follows.
        /// </summary>
        private bool ProcessOrder(SalesDeliveryHeader currentOrder)
        {
            try
            {
                var frm = new FormPickLines();
                var result = frm.Execute("Dispatch " + currentOrder.GetOrderNumber(), currentOrder);
                frm.Dispose();
                return result;
            }
            catch (Exception e)
            {
                FormMessage.Error(e.Message);
                Log.Exception(e);
                return false;
            }
        }
    }
}
