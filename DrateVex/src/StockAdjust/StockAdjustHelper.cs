/*
 * Adjusts inventory for one scanned item. Execute builds a new StockAdjustHeader holding a single
 * line and pick, then shows the item details form with OnPickEntered as its callback. The callback
 * asks the user to confirm the new quantity, stores the pick in the header's pick store, submits
 * the header and empties the store again. The header is kept in a static field because the
 * callback reads it, and each Execute call replaces it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Model;

namespace DrateVex.StockAdjust
{
    internal static class StockAdjustHelper
    {
        private static StockAdjustHeader _sah;

        internal static bool Execute(ItemMaster im, IBarcodeInfo bi)
        {
            try
            {
                _sah = new StockAdjustHeader();

                var line = new StockAdjustLine
                {
                    ItemCode = im.ItemCode
                };
                line.SetItemMaster(im);
                line.SetLineOrder(_sah);

                // The pick is created from the scanned barcode info and passed by ref, so the form
                // may replace it.
                var pick = line.CreatePick(bi);
                _sah.StockAdjustLine.Add(line);

                var f = new FormPickItemDetails();
                f.OnPickEntered += OnPickEntered;
                var result = f.Execute(line, ref pick);
                f.Dispose();
                // Returns the form's result; any exception is shown and logged, and false is
                // returned.
                return result;
            }
            catch (Exception ex)
            {
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }
            return false;
        }

        private static DialogResult OnPickEntered(object sender, IPickableLine line, IPick pick)
        {
            // Progress messages are skipped when sender is not a FormBase.
            var progressForm = sender as FormBase;
            try
            {
                // Current stock is the sum of all inventory rows at the pick's location; for
                // example, rows of 4 and 6 plus a pick whose base quantity is 12 give 22 before
                // AdjustNumber.
                var qty = line.GetInventory()
                    .Where(i => i.LocationCode == pick.Location)
                    .Select((i) => i.InventoryQty.Value)
                    .Sum();
                var newQty = qty + line.GetItemMaster().GetBaseQty(pick);
                newQty = line.GetItemMaster().AdjustNumber(newQty);
                // Quantities are shown with at most two decimals.
                var msg = $"Update quantity for ({pick.ItemCode})\nAdd {pick.Qty:0.##} {pick.ItemUnit}\nto the inventory?\nNew qty will be {newQty:0.##} in\n{pick.Warehouse}:{pick.Location}";
                if (!FormMessage.YesNo(msg))
                {
                    // Declining leaves the pick store untouched.
                    return DialogResult.Cancel;
                }
                if (progressForm != null)
                {
                    progressForm.ProgressMessage = "Updating.\nPlease wait...";
                }

                var store = _sah.GetPickStore();
                // Emptied first so the submit carries only this pick, and emptied again after
                // submitting so nothing is left in the store.
                store.Delete();
                // The prompt used the entered quantity and unit; the stored pick is converted to
                // the base quantity and the line's unit.
                pick.Qty = line.GetItemMaster().GetBaseQty(pick);
                pick.ItemUnit = line.GetLineUnit();
                store.Store.Insert(pick);

                _sah.Submit();
                store.Delete();
                if (progressForm != null)
                {
                    progressForm.ProgressMessage = "";
                }
                FormMessage.Success("Item updated\nsuccessfully!", 3);

                return DialogResult.OK;
            }
            catch (Exception ex)
            {
                if (progressForm != null)
                {
                    progressForm.ProgressMessage = "";
                }
                FormMessage.Error(ex.Message);
                Log.Exception(ex);
            }

            // Reached after an error, once the progress message has been cleared and the error
            // shown.
            return DialogResult.Cancel;
        }
    }
}
