/*
 * Runs a one-item stock move. An item selection form raises OnItemScanned, which asks for a source
 * location and checks that the item has stock there, warning when older stock exists elsewhere.
 * DoPicking then builds a single-line transfer header and a pick that is prefilled from the
 * earliest-expiring stock at that location, and shows the pick details form. That form calls
 * OnPickEntered, which asks for a destination, confirms the move, stores the pick as the only
 * transfer line and submits it. OnPickEntered relies on the _qth that DoPicking has just set.
 */
using System;
using System.Linq;
using DrateVex.Common;
using DrateVex.Model;
using System.Windows.Forms;
using DrateVex.QuickTransfer;


namespace DrateVex.Transfer
{
    class QuickTransferProgramFlow
    {
        /// <summary>
        /// Used only to clear its progress message when Execute fails.
        /// </summary>
        private readonly FormBase _parent;
        /// <summary>
        /// Replaced on every DoPicking call and read by OnPickEntered, so it always refers to the
        /// current move.
        /// </summary>
        QuickTransferHeader _qth;

        internal QuickTransferProgramFlow(FormBase parent)
        {
            this._parent = parent;
        }

        internal void Execute()
        {
            try
            {
                FormSelectItemToTransfer f = new FormSelectItemToTransfer();
                f.OnItemScanned += new Action<ItemMaster>(OnItemScanned);
                f.ShowDialog();   
                f.Dispose();
            }
            catch (Exception ex)
            {
                _parent.ProgressMessage = "";
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
        }

        void OnItemScanned(ItemMaster im)
        {
            FormSelect f = new FormSelect();
            f.SetDataRows(1);
            FormEnterSourceLocation entryForm = new FormEnterSourceLocation();
            entryForm.OnItemEntered += new Action<FormBase, string>(
                delegate(FormBase form, string barcode)
                {
                    // Decoding is tried first here. The barcode lookup is the fallback.
                    LocationMaster lm = LocationHelper.Decode(barcode);

                    if (lm == null)
                    {
                        lm = LocationHelper.FindByBarcode(barcode);
                    }

                    if (lm == null)
                    {
                        FormMessage.Error("The scanned barcode isn't a location!");

                        return;
                    }

                    // The earliest-expiring row with a positive quantity whose location code
                    // matches the entered location.
                    Inventory it = im.ItemInventory.Where(
                        t => t.LocationCode == lm.LocationCode
                            && t.InventoryQty > 0).OrderBy(t => t.ExpiryDate).FirstOrDefault();

                    // Null when the item has no inventory with positive quantity at all; the
                    // location row is then null too and is rejected below.
                    Inventory oldestItem = im.ItemInventory.Where(
                        t => t.InventoryQty > 0).OrderBy(t => t.ExpiryDate).FirstOrDefault();

                    if (it == null)
                    {
                        FormMessage.Error("Invalid location entered or location has no inventory!");
                        return;
                    }

                    // For example, stock here that expires in March, while another location holds
                    // stock that expires in January, triggers the prompt. Answering No leaves the
                    // entry form open.
                    if (it.ExpiryDate > oldestItem.ExpiryDate)
                    {
                        if (!FormMessage.YesNo("LOC: " + lm.LocationCode +
                                "\nThe selected location doesn't contain oldest inventory.\nContinue?")) return;
                    }

                    // The entry form closes only when the pick is completed. Otherwise it stays
                    // open for another location.
                    if (DoPicking(im, null, lm))
                    {
                        form.Close();
                    }
                }
                );
            // Passes the item's inventory ordered by expiry, earliest first.
            entryForm.Input("Enter From Location"
                , im.ItemCode + "   " + im.ItemDescription
                , im.ItemInventory.OrderBy(t => t.ExpiryDate));
            entryForm.Dispose();
            f.Dispose();
        }

        bool DoPicking(ItemMaster im, IBarcodeInfo bi, LocationMaster sourceLocation)
        {
            try
            {
                // A fresh header is made for each attempt and its picks are reset, so earlier
                // attempts leave nothing behind.
                _qth = new QuickTransferHeader("TRANSACTION_RESULT", im, sourceLocation);
                _qth.ResetPickings();

                QuickTransferLine line = new QuickTransferLine();
                line.LineCode = im.ItemCode;
                line.SetItemMaster(im);
                line.SetLineOrder(this._qth);

                Inventory it = im.ItemInventory.Where(
                    t => t.LocationCode == sourceLocation.LocationCode
                        && t.InventoryQty > 0).OrderBy(t => t.ExpiryDate).FirstOrDefault();

                // Caught below: the error is shown and logged, and false is returned, so the entry
                // form stays open.
                if (it == null)
                {
                    throw new Exception("No inventory found for the selected item.");
                }

                IPick pick = line.CreatePick(bi);

                // The pick from CreatePick is overwritten with the source location and the
                // attributes of the chosen stock row.
                pick.OrderNumber = "TRANSACTION_RESULT";
                pick.Location = sourceLocation.LocationCode;
                pick.Warehouse = sourceLocation.WarehouseCode;
                pick.ExpiryDate = it.ExpiryDate;
                pick.ItemCode = it.ItemCode;
                pick.ItemColour = it.ItemColour;
                pick.ItemUnit = it.InventoryUnit;
                pick.RevisionNo = it.RevisionNo;
                pick.SerialNo = it.SerialNo;
                pick.ItemSize = it.ItemSize;
                pick.ItemGrade = it.ItemGrade;
                pick.BatchNo = it.BatchNo;

                FormPickItemDetails f = new FormPickItemDetails();
                f.OnPickEntered += new FormPickItemDetails.OnPickEnteredEvent(OnPickEntered);

                // Returns the details form's result, which decides whether the source-location
                // form closes.
                bool result = f.Execute(line, ref pick);
                f.Dispose();

                return result;
            }
            catch (Exception ex)
            {
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
            return false;
        }

        DialogResult OnPickEntered(object sender, IPickableLine line, IPick _pick)
        {
            FormBase parent = sender as FormBase;

            try
            {
                // Any location whose code equals the source code is left out, in every warehouse.
                LocationMaster loc = LocationHelper.SelectLocation("Select Destination Location", LocationHelper.Locations.Where(t =>
                   t.LocationCode != _pick.Location));

                if (loc == null)
                {
                    return DialogResult.Cancel;
                }

                TransferPickLine tpl = _pick as TransferPickLine;
                tpl.DestinationLocation = loc.LocationCode;
                tpl.DestinationWarehouse = loc.WarehouseCode;

                // The quantity format {1:0.##} shows at most two decimals. For example, 2.5 shows
                // as 2.5, 3 shows as 3 and 1.236 shows as 1.24.
                string msg = string.Format("ITEM: #{0}\n\nMove {1:0.##} {2}(s)\nFrom: {3} \nTo: {4} ?\n",
                    tpl.ItemCode, tpl.Qty, tpl.ItemUnit, tpl.Location, tpl.DestinationLocation);

                if (!FormMessage.YesNo(msg))
                {
                    return DialogResult.Cancel;
                }

                if (parent != null)
                {
                    parent.ProgressMessage = "Updating.\nPlease wait...";
                }

                var ps = _qth.GetPickStore();

                // Existing transfer lines are removed before the insert, so the submit carries
                // only this pick.
                ps.Store.Delete<TransferPickLine>();
                ps.Store.Insert(tpl);

                _qth.Submit();

                if (parent != null)
                {
                    parent.ProgressMessage = "";
                }

                FormMessage.Success("Transfer completed\nsuccessfully!", 3);

                return DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On failure the progress message is cleared, the error is shown and logged, and
                // Cancel is returned.
                if (parent != null)
                {
                    parent.ProgressMessage = "";
                }

                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
            return DialogResult.Cancel;

        }
    }
}
