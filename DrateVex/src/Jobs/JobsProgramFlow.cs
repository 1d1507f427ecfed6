/*
 * Runs the job-picking flow: Execute opens an order-selection list, and each order picked there
 * goes to OnOrderSelected. That handler downloads and initialises the order, optionally locks it,
 * and opens the pick-lines form. After a successful pick session it downloads the order or the
 * list again, and it returns DoNothing on every path so the selection list stays open.
 */
using System;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.DataComms;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.Device;
using DrateVex.Registration;
using System.Linq;

namespace DrateVex.Jobs
{
    class JobsProgramFlow
    {
        private OrderSelectionHelper<JobHeader> _orderHelper;

        internal void Execute()
        {
            try
            {
                _orderHelper = new OrderSelectionHelper<JobHeader>();
                // Subscribed before Select so that selections made while Select runs reach
                // OnOrderSelected.
                _orderHelper.OnOrderScannedOrSelected += new OrderSelectionHelper<JobHeader>.OnOrderScannedOrSelectedEvent(OnOrderSelected);
                _orderHelper.Select("SELECT JOB ORDER");
            }
            catch (Exception ex)
            {
                FormMessage.Error(ex.Message);
            }
        }

        internal ResultListSelect OnOrderSelected(object sender, JobHeader currentOrder)
        {

            // The as cast yields null when sender is not a FormSelect2, and that value is what
            // LockOrder and the later Download calls receive.
            FormSelect2 frmSelect = sender as FormSelect2;
            _orderHelper.Download(sender, currentOrder);
            currentOrder.Initialise();

            // When locking is enabled, declining the in-use prompt leaves the order untouched.
            if (ProgramSettings.Instance.Jobs_LockOrders && !LockOrder(frmSelect, currentOrder))
                return ResultListSelect.DoNothing;

            bool isProcessed = ProcessOrder(currentOrder);

            // With category splitting, the same order is downloaded again and looked up by order
            // number in the helper's refreshed Orders; if it is no longer there, nothing more is
            // done. Otherwise a successful session calls Download with no order.
            if (isProcessed && ProgramSettings.Instance.Jobs_SplitPickingByCategory)
            {
                _orderHelper.Download(frmSelect, currentOrder);
                currentOrder = _orderHelper.Orders.Where(t => currentOrder.OrderNumber == t.OrderNumber).FirstOrDefault();
                if (currentOrder == null) return ResultListSelect.DoNothing;
                currentOrder.Initialise();
            }
            else if (isProcessed)
            {
                _orderHelper.Download(frmSelect, null);
            }

            return ResultListSelect.DoNothing;
        }

        /// <summary>
        /// Returns false only when another employee holds the lock and the user answers No. An
        /// unlocked order, one locked by the current user, or a Yes answer all lead to the lock
        /// being taken and true returned.
        /// </summary>
        private bool LockOrder(FormBase frm, JobHeader currentOrder)
        {
            frm.ProgressMessage = "Checking if order/category is in use...";
            string employee = DataComms.DataComms.Instance.GetOrderLockState(currentOrder, "");
            frm.ProgressMessage = "";

            if (employee != "" && employee != DataComms.DataComms.Instance.CurrentUser)
            {
                bool ok = FormMessage.YesNo(String.Format("This order/category is already in use by {0}\nContinue?", employee));
                if (!ok)
                {
                    return false;
                }
            }

            frm.ProgressMessage = "Acquiring lock.\nPlease wait...";
            DataComms.DataComms.Instance.LockOrder(currentOrder, "");
            frm.ProgressMessage = "";

            return true;
        }

        /// <summary>
        /// Returns what the pick-lines form reports; any exception is shown, logged and turned into
        /// false, so no download follows in OnOrderSelected.
        /// </summary>
        private bool ProcessOrder(JobHeader currentOrder)
        {
            try
            {
                using (FormPickLines frmPickLines = new FormPickLines())
                {
                    return frmPickLines.Execute(string.Format(@"Job {0}", currentOrder.GetOrderNumber()), currentOrder);
                }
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
