/*
 * Runs a single-item stock move. Execute builds a move header with one line for the scanned item
 * and opens the pick details form. The form's OnPickEntered callback asks for a destination, asks
 * for confirmation and submits the move. The header is kept in a static field so the callback can
 * reach it. The callback therefore depends on Execute having set it, and each Execute replaces the
 * previous header.
 */
using System;
using System.Linq;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.ReplenishMove
{
    internal static class ReplenishMoveHelper
    {
        private static ReplenishMoveHeader _rrh;

        /// <summary>
        /// Returns the form's result, or false after showing and logging any exception raised while
        /// building the line or running the form.
        /// </summary>
        internal static Boolean Execute(ItemMaster im, IBarcodeInfo bi)
        {
            try
            {
                _rrh = new ReplenishMoveHeader();
                var line = new ReplenishMoveLine();

                line.ItemCode = im.ItemCode;
                line.SetItemMaster(im);
                line.SetLineOrder(_rrh);
                IPick pick = line.CreatePick(bi);

                _rrh.ReplenishMoveLine.Add(line);

                var frm = new FormPickItemDetails();
                frm.OnPickEntered += OnPickEntered;
                Boolean ret = frm.Execute(line, ref pick);
                frm.Dispose();

                return ret;
            }
            catch (Exception ex)
            {
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Destination choices exclude the item's default issue location. Cancelling either the
        /// location choice or the confirmation returns Cancel before anything is stored.
        /// </summary>
        private static System.Windows.Forms.DialogResult OnPickEntered(object sender, IPickableLine line, IPick _pick)
        {
            try
            {
                var openFrm = sender as FormBase;

                LocationMaster location = LocationHelper.SelectLocation("Select Destination Location",
                    LocationHelper.Locations.Where(t => t.LocationCode != line.GetItemMaster().DefaultIssueLocation));
                if (location == null)
                    return System.Windows.Forms.DialogResult.Cancel;

                var pick = _pick as TransferPickLine;

                pick.DestinationLocation = location.LocationCode;
                pick.DestinationWarehouse = location.WarehouseCode;

                String msg = String.Format("ITEM: #{0}\n\nMove {1:0.##} {2}(s)\nFrom: {3} \nTo: {4} ?\n",
                                           pick.ItemCode, pick.Qty, pick.ItemUnit,
                                           pick.Location, pick.DestinationLocation);

                if (!FormMessage.YesNo(msg))
                    return System.Windows.Forms.DialogResult.Cancel;

                if (openFrm != null) openFrm.ProgressMessage = "Updating.\nPlease wait...";

                IPickStore store = _rrh.GetPickStore();
                // Deletes every stored TransferPickLine before inserting this pick, so the store
                // holds only the current pick when Submit runs.
                store.Store.Delete<TransferPickLine>();
                store.Store.Insert(pick);

                _rrh.Submit();

                if (openFrm != null) openFrm.ProgressMessage = "";

                FormMessage.Success("Stock movement completed\nsuccessfully!", 3);

                return System.Windows.Forms.DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The progress message is also cleared here, so that a failed submit does not
                // leave the form showing the updating text.
                var openFrm = sender as FormBase;
                if (openFrm != null) openFrm.ProgressMessage = "";

                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
            return System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
