/*
 * Runs the scan-pack flow: an order selection helper lists delivery orders and calls
 * OnOrderSelected for each one that is scanned or chosen. The callback downloads and initialises
 * the order, optionally requires carton labels and opens the picking form titled for scan packing.
 * After a successful pass it optionally asks for volumetric details, with each option read from
 * ProgramSettings.
 */
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.DataComms;
using DrateVex.Model;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DrateVex.ScanPack
{
    internal class ScanPackProgramFlow
    {
        private OrderSelectionHelper<ScanPackHeader> _orderHelper;

        internal void Execute()
        {
            try
            {
                _orderHelper = new OrderSelectionHelper<ScanPackHeader>();
                _orderHelper.OnOrderScannedOrSelected += OnOrderSelected;
                _orderHelper.Select("SELECT DELIVERY ORDER");
            }
            catch (Exception e)
            {
                FormMessage.Error(e.Message);
                Log.Exception(e);
            }
        }


        /// <summary>
        /// Always returns DoNothing, so the list stays open for the next order; a cancelled label
        /// step skips picking entirely.
        /// </summary>
        internal ResultListSelect OnOrderSelected(object sender, ScanPackHeader currentOrder)
        {
            _orderHelper.Download(sender, currentOrder);
            currentOrder.Initialise();
            if (ProgramSettings.Instance.ScanPack_PrintCartonLabels && PrintCartonLabels(currentOrder) == false)
                return ResultListSelect.DoNothing;
            var success = ProcessOrder(currentOrder);
            if (success && ProgramSettings.Instance.ScanPack_PromptForVolumetricInfo)
            {
                EnterVolumetricInfo(currentOrder);
            }
            return ResultListSelect.DoNothing;
        }

        /// <summary>
        /// Repeats the label form until the order has at least one carton; returns false only when
        /// the user cancels.
        /// </summary>
        private bool PrintCartonLabels(ScanPackHeader currentOrder)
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
        /// Errors are shown, logged and treated as an unsuccessful pass, so no volumetric prompt
        /// follows.
        /// </summary>
        private bool ProcessOrder(ScanPackHeader currentOrder)
        {
            try
            {
                var frm = new FormPickLines();
                var result = frm.Execute("Scan Pack " + currentOrder.GetOrderNumber(), currentOrder);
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



        /// <summary>
        /// Failures here are reported and logged but do not change the picking result already
        /// obtained.
        /// </summary>
        private void EnterVolumetricInfo(ScanPackHeader currentOrder)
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
    }
}
