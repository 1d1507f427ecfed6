/*
 * Exercises the replenishment cycle: picking overflow stock onto the replenish location, the rules
 * of a single replenish line, delivering staged stock to its pick slots, and moving staged stock
 * back to overflow. The constructor sets MAIN:TROLLEY as the replenish location and turns barcode
 * translation off for every test here. Stage puts stock on TROLLEY through a stock adjustment, so
 * a test that needs staged stock does not depend on an earlier flow. Tap and Enter drive the list
 * and detail screens by calling their handlers by name.
 */
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.Replenish;
using DrateVex.ReplenishMove;
using DrateVex.StockAdjust;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class ReplenishTests
    {
        public ReplenishTests()
        {
            TestEnvironment.Warehouse();
            // Mode 0 is set for every test, so settings left by another class do not change how
            // scans are read.
            ProgramSettings.Instance.BarcodeTranslation = 0;
            ProgramSettings.Instance.Replenish_Location = "MAIN:TROLLEY";
        }

        /// <summary>Puts stock at the replenish location, as a stock adjustment.</summary>
        static void Stage(string item, double qty)
        {
            // The header owns a local pick store. Insert into it, send the pickings, then delete
            // the store so a later adjustment starts empty.
            var h = new StockAdjustHeader();
            h.GetPickStore().Store.Insert(new StockAdjustPick { ItemCode = item, ItemUnit = "EA", Warehouse = "MAIN", Location = "TROLLEY", Qty = qty });
            h.SendPickings();
            h.DeletePickStore();
        }

        static void Tap(Form f, string code)
        {
            var lv = Ui.Field<ListView>(f, "listViewOrderLines");
            // First throws if no row carries that line code, which fails the test at the tap.
            var row = lv.Items.Cast<ListViewItem>().First(i => ((IPickableLine)i.Tag).GetLineCode() == code);
            // The row is both selected and focused before the activate handler is called by name,
            // so the handler sees this row.
            row.Selected = true;
            lv.FocusedItem = row;
            Ui.Call(f, "listViewLines1_ItemActivate", f, System.EventArgs.Empty);
        }

        /// <summary>
        /// A null location skips the scan, and a null quantity leaves the field as the screen
        /// filled it.
        /// </summary>
        static void Enter(Form f, string location, string qty)
        {
            if (location != null)
                Ui.Scan(f, location);
            if (qty != null)
                Ui.Field<TextBox>(f, "tbQty").Text = qty;
            Ui.Call(f, "btnSelect_Click", f, System.EventArgs.Empty);
        }

        [Fact]
        public void PickStockMovesOverflowStockToTheReplenishLocation()
        {
            double[] Stock() => new[] { TestEnvironment.Stock("GADGET", "MAIN:TROLLEY"), TestEnvironment.Stock("GADGET", "MAIN:B-01-02"),
                TestEnvironment.Stock("WIDGET", "MAIN:TROLLEY"), TestEnvironment.Stock("WIDGET", "MAIN:B-01-01") };
            var stock = Stock();
            // Records whether the pick screen is still open after only the first line has a pick.
            var openAfterFirst = false;
            using (var ui = new Ui())
            {
                ui.On<FormPickLines>(f => { Tap(f, "GADGET"); openAfterFirst = f.DialogResult == DialogResult.None; Tap(f, "WIDGET"); })
                  .On<FormPickItemDetails>(f => Enter(f, "B-01-02", "2"))
                  .On<FormPickItemDetails>(f => Enter(f, "B-01-01", "2"));
                using (var parent = new FormBase())
                    Assert.True(new ReplenishProgramFlow(parent).Execute());
                Assert.Empty(ui.Messages);
            }
            // sent once both lines have a pick
            Assert.True(openAfterFirst);
            // Each item moves 2 from the overflow location scanned for it to TROLLEY.
            Assert.Equal(new[] { stock[0] + 2, stock[1] - 2, stock[2] + 2, stock[3] - 2 }, Stock());
        }

        [Fact]
        public void AReplenishLineIsPickedFromOverflowAndDoneByAnyPick()
        {
            Stage("GADGET", 1);
            Comms.Instance.GetData(DbStores.DataStore.ReplenishDbStore, "");
            var h = DbStores.Stores[DbStores.DataStore.ReplenishDbStore].Select<ReplenishHeader>().First();
            // Initialise is called before the lines are read.
            h.Initialise();
            var line = h.GetLines().Cast<ReplenishLine>().First(l => l.Item == "GADGET");
            // The quantity required is the alert level minus the stock on hand at the default
            // location.
            Assert.Equal(line.AlertLevel - line.SOH_Default, line.GetQtyRequired());
            Assert.False(line.IsCompleted());

            // the sources leave out the pick face and the replenish location
            var sources = line.GetPickLocations().Select(l => l.LocationCode).ToArray();
            Assert.Contains("B-01-02", sources);
            Assert.DoesNotContain("A-01-02", sources);
            Assert.DoesNotContain("TROLLEY", sources);
            var pick = line.CreatePick();
            pick.Warehouse = "MAIN";
            pick.Location = "A-01-02";
            pick.Qty = 1;
            // A-01-02 is not offered as a source for this line, so a pick from it is rejected as
            // lacking inventory.
            Assert.Throws<NoEnoughInventoryForThePickException>(() => line.IsValidPick(pick));

            pick.Location = "B-01-02";
            line.IsValidPick(pick);
            // One unit is enough for IsCompleted here, whatever the required quantity is.
            line.AddPick(pick);
            Assert.True(line.IsCompleted());
            // Resets the pickings so nothing from this test is sent.
            h.ResetPickings();
        }

        [Fact]
        public void ReplenishPickSlotsDeliversEachStagedItemToItsPickSlot()
        {
            Stage("GADGET", 2);
            // Counts the distinct items on TROLLEY; each one is a separate line to deliver.
            var staged = TestEnvironment.Master<Inventory>().Where(i => i.LocationCode == "TROLLEY").Select(i => i.ItemCode).Distinct().Count();
            var expected = TestEnvironment.Stock("GADGET", "MAIN:A-01-02") + TestEnvironment.Stock("GADGET", "MAIN:TROLLEY");
            var listed = new System.Collections.Generic.List<int>();
            using (var ui = new Ui())
            {
                // each line: accept the staged quantity, then confirm the pick slot by scan (a wrong one is refused)
                ui.On<FormPickLines>(f =>
                {
                    var lv = Ui.Field<ListView>(f, "listViewOrderLines");
                    // Keeps tapping the first row while the form is open. Each delivery drops a
                    // row, so with 3 staged items the counts recorded are 3, 2, 1.
                    while (f.Visible && lv.Items.Count > 0)
                    {
                        listed.Add(lv.Items.Count);
                        Tap(f, ((IPickableLine)lv.Items[0].Tag).GetLineCode());
                    }
                });
                // Queues one detail handler and one location handler per staged item. On the
                // location screen B-01-02 is scanned first and refused, then the code taken from
                // the title after its first five characters is accepted.
                for (var n = 0; n < staged; n++)
                    ui.On<FormPickItemDetails>(f => Enter(f, null, null))
                      .On<FormSelectLocation>(f => { Ui.Scan(f, "B-01-02"); Ui.Scan(f, Ui.Field<Label>(f, "lblTitle").Text.Substring(5)); });
                using (var parent = new FormBase())
                    new ReplenishDeliveryFlow(parent).Execute();
                Assert.Equal(Enumerable.Range(1, staged).Reverse(), listed);
                Assert.Equal(Enumerable.Repeat("Invalid location scanned!", staged).Concat(new[] { "All items delivered." }), ui.Messages);
            }
            // A-01-02 gains all the GADGET that was on TROLLEY.
            Assert.Equal(expected, TestEnvironment.Stock("GADGET", "MAIN:A-01-02"));
            Assert.Equal(0, TestEnvironment.Stock("GADGET", "MAIN:TROLLEY"));

            // nothing left to deliver
            using (var ui = new Ui())
            {
                // A second run with nothing staged only shows the "Nothing to deliver!" message.
                using (var parent = new FormBase())
                    new ReplenishDeliveryFlow(parent).Execute();
                Assert.Equal(new[] { "Nothing to deliver!" }, ui.Messages);
            }
        }

        [Fact]
        public void StoreOverflowMovesStockFromTheReplenishLocation()
        {
            Stage("GADGET", 2);
            var trolley = TestEnvironment.Stock("GADGET", "MAIN:TROLLEY");
            var bulk = TestEnvironment.Stock("GADGET", "MAIN:B-01-02");
            using (var ui = new Ui())
            {
                // a shirt has no stock at the replenish location
                ui.On<FormSelectReplenishMoveItem>(f => { Ui.Scan(f, "9300000000042"); Ui.Scan(f, "9300000000028"); })
                  .On<FormPickItemDetails>(f => Enter(f, null, "2"))
                  .On<FormSelectLocation>(f => Ui.Scan(f, "B-01-02"))
                  .Yes();
                // The move screen is shown directly, outside a program flow. The messages are the
                // no-stock notice for the first scan, the move confirmation (answered Yes), then
                // the completion message.
                using (var f = new FormSelectReplenishMoveItem())
                    f.ShowDialog();
                Assert.Equal("No stock found in replenishment.", ui.Messages[0]);
                Assert.StartsWith("ITEM: #GADGET\n\nMove 2 EA(s)\nFrom: TROLLEY \nTo: B-01-02", ui.Messages[1]);
                Assert.Equal("Stock movement completed\nsuccessfully!", ui.Messages[2]);
            }
            // The 2 moved leave TROLLEY and arrive at B-01-02.
            Assert.Equal(trolley - 2, TestEnvironment.Stock("GADGET", "MAIN:TROLLEY"));
            Assert.Equal(bulk + 2, TestEnvironment.Stock("GADGET", "MAIN:B-01-02"));
        }
    }
}
