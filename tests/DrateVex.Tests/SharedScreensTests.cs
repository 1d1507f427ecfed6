/*
 * Tests the shared selection screens on their own, outside any program flow. FormSelect returns a
 * row chosen by scan or tap, FormSelectLocation takes typed or scanned codes, and FormMenuPrompt
 * returns a menu action or a list index. TestEnvironment.Device prepares the device side, and the
 * Ui harness answers each dialog with the next queued handler.
 */
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using Xunit;

namespace DrateVex.Tests
{
    public class SharedScreensTests
    {
        /// <summary>
        /// The key event the menu is expected to treat as Quit.
        /// </summary>
        static readonly KeyEventArgs LKey = new KeyEventArgs((Keys)64);

        public SharedScreensTests()
        {
            TestEnvironment.Device();
            ProgramSettings.Instance.BarcodeTranslation = 0;
        }

        /// <summary>
        /// New objects on each call, so Assert.Same checks that Execute returns the very object it
        /// was given.
        /// </summary>
        static LocationMaster[] Rows() => new[] { "A-01", "B-01", "C-01" }
            .Select(c => new LocationMaster { WarehouseCode = "MAIN", LocationCode = c }).ToArray();

        static void Tap(Form f, string list, int row, string handler)
        {
            var lv = Ui.Field<ListView>(f, list);
            lv.Items[row].Selected = true;
            lv.FocusedItem = lv.Items[row];
            Ui.Call(f, handler, f, System.EventArgs.Empty);
        }

        [Fact]
        public void FormSelectReturnsTheRowChosenByScanOrByTap()
        {
            var rows = Rows();
            using (var ui = new Ui())
            {
                using (var f = new FormSelect())
                {
                    f.SetDataRows(2);
                    // The scan handler selects the row whose code equals the barcode and asks the
                    // form to return it.
                    f.OnBarcodeScanned = (o, list, barcode, s) =>
                    {
                        list.Items.Cast<ListViewItem>().First(i => ((LocationMaster)i.Tag).LocationCode == barcode).Selected = true;
                        return ResultListSelect.SelectAndReturn;
                    };
                    ui.On<FormSelect>(form => Ui.Scan(form, "B-01"));
                    Assert.Same(rows[1], f.Execute("Choose", rows));
                }

                // the handler drops the first row tapped, then returns the next
                var removed = false;
                using (var f = new FormSelect())
                {
                    // The first tap returns RemoveItem, which drops A-01; later taps return the
                    // selection.
                    f.OnObjectSelected = (o, lvi, t) =>
                    {
                        if (removed) return ResultListSelect.SelectAndReturn;
                        removed = true;
                        return ResultListSelect.RemoveItem;
                    };
                    ui.On<FormSelect>(form =>
                    {
                        Tap(form, "listViewLines1", 0, "miSelect_Click");
                        // Row 0 is tapped again through Ui.WaitFor; after the removal that row is
                        // B-01.
                        Ui.WaitFor(() => false, 500, () => Tap(form, "listViewLines1", 0, "miSelect_Click"));
                    });
                    Assert.Same(rows[1], f.Execute("Choose", rows));
                }
                Assert.Empty(ui.Messages);
            }
        }

        [Fact]
        public void FormSelectLocationTakesATypedOrScannedLocationAndRefusesOthers()
        {
            // Location codes are checked against the general store, which is cleared and filled
            // with just these three rows.
            DbStores.Stores.Delete(DbStores.DataStore.GeneralDbStore);
            var rows = Rows();
            foreach (var r in rows)
                DbStores.Stores[DbStores.DataStore.GeneralDbStore].Insert(r);

            using (var ui = new Ui())
            {
                ui.On<FormSelectLocation>(f =>
                {
                    // Z-99 is unknown and is refused; the typed "MAIN:C-01" is accepted with its
                    // warehouse prefix.
                    Ui.Scan(f, "Z-99");
                    Ui.Field<TextBox>(f, "tbEntry").Text = "MAIN:C-01";
                    Ui.Call(f, "miSelect_Click", f, System.EventArgs.Empty);
                });
                using (var f = new FormSelectLocation())
                    Assert.Equal("C-01", f.Execute("Location", rows).LocationCode);

                ui.On<FormSelectLocation>(f => Ui.Scan(f, "A-01"));
                using (var f = new FormSelectLocation())
                    Assert.Equal("A-01", f.Execute("Location", rows).LocationCode);

                // a known location that is not offered is refused; Back leaves with none
                ui.On<FormSelectLocation>(f => { Ui.Scan(f, "B-01"); Ui.Field<Button>(f, "btnBack").PerformClick(); });
                using (var f = new FormSelectLocation())
                    Assert.Null(f.Execute("Location", rows.Take(1)));

                Assert.Equal(new[] { "Invalid location code specified", "Invalid location scanned!" }, ui.Messages);
            }
        }

        [Fact]
        public void FormMenuPromptReturnsTheChosenActionOrQuitOnTheLKey()
        {
            ProgramSettings.Instance.Transfer_Src_Location = "<ORDER>";
            var menu = new TransferPickUiConfiguration();
            using (var ui = new Ui())
            {
                // For this configuration, row 2 is the Submit action.
                ui.On<FormMenuPrompt>(f => Tap(f, "listViewMenu1", 2, "OnItemSelected"));
                Assert.Equal(MenuAction.Submit, FormMenuPrompt.Execute("Menu", menu));

                ui.On<FormMenuPrompt>(f => Ui.Call(f, "OnKeyDown", LKey));
                Assert.Equal(MenuAction.Quit, FormMenuPrompt.Execute("Menu", menu));

                ui.On<FormMenuPrompt>(f => Tap(f, "listViewMenu1", 1, "OnItemSelected"));
                // The string overload returns the index of the tapped row; items are given as
                // "text|detail" or as plain text.
                Assert.Equal(1, FormMenuPrompt.Execute("Where to?", "One|first", "Two|second", "Three"));
                Assert.Empty(ui.Messages);
            }
        }
    }
}
