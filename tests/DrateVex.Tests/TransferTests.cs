/*
 * Checks the transfer and quick transfer flows against the warehouse stock on the test server. One
 * test puts pick and put rows straight into the transfer pick store and calls the flow's private
 * CreateTransactions by reflection. It checks how puts are merged by destination and unit and how
 * they are checked against the picks. The other tests script the screens through Ui and compare
 * server stock before and after. The constructor sets both the source and destination locations to
 * <ORDER> and both default quantities to 1, so each scan moves one unit.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.QuickTransfer;
using DrateVex.Transfer;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class TransferTests
    {
        public TransferTests()
        {
            TestEnvironment.Warehouse();
            ProgramSettings.Instance.BarcodeTranslation = 0;
            ProgramSettings.Instance.Transfer_Src_Location = ProgramSettings.Instance.Transfer_Dst_Location = "<ORDER>";
            ProgramSettings.Instance.Transfer_Src_DefaultQty = ProgramSettings.Instance.Transfer_Dst_DefaultQty = "1";
        }

        /// <summary>
        /// Every row is WIDGET in warehouse MAIN with a new id. The order number, TRANSFER_PICK or
        /// TRANSFER_PUT, tells picks from puts within the one store.
        /// </summary>
        static TransferPickLine Row(string order, string location, string unit, double qty) =>
            new TransferPickLine { Id = Counter.GenerateId(), OrderNumber = order, ItemCode = "WIDGET", Warehouse = "MAIN", Location = location, ItemUnit = unit, Qty = qty };

        [Fact]
        public void TransactionRulesAndPicksForAllFromALocation()
        {
            // Downloads the transfer store for MAIN:A-01-01, whose inventory rows the
            // all-from-a-location part reads.
            Comms.Instance.GetData(DbStores.DataStore.TransferDbStore, "MAIN:A-01-01");
            var pick = new TransferPickHeader("TRANSFER_PICK");
            pick.ResetPickings();
            var store = pick.GetPickStore().Store;
            // The 33 EA picked at A-01-01 are the source of every move below.
            store.Insert(Row("TRANSFER_PICK", "A-01-01", "EA", 33));
            foreach (var r in new[] { Row("TRANSFER_PUT", "B-01-01", "EA", 2), Row("TRANSFER_PUT", "B-01-01", "EA", 1),
                Row("TRANSFER_PUT", "B-01-01", "CTN", 2), Row("TRANSFER_PUT", "A-01-02", "EA", 4) })
                store.Insert(r);
            pick.Initialise();
            var flow = new TransferProgramFlow(null);
            // The private current pick and put orders are set by reflection, so CreateTransactions
            // runs without the screens that would choose them.
            typeof(TransferProgramFlow).GetField("_currentPickOrder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(flow, pick);
            typeof(TransferProgramFlow).GetField("_currentPutOrder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(flow, new TransferPutHeader("TRANSFER_PUT", pick));

            // The two EA puts to B-01-01 (2 + 1) become one move of 3 EA. The CTN put stays apart
            // because it is in another unit. Each move starts from the pick location.
            var moves = (TransferPickLine[])Ui.Call(flow, "CreateTransactions");
            Assert.Equal(new[] { "A-01-01>B-01-01 3 EA", "A-01-01>A-01-02 4 EA", "A-01-01>B-01-01 2 CTN" },
                moves.Select(t => $"{t.Location}>{t.DestinationLocation} {t.Qty} {t.ItemUnit}"));
            Assert.All(moves, t => Assert.Equal("TRANSACTION_RESULT", t.OrderNumber));

            // a put in another unit may leave a conversion remainder, which is no difference
            store.Insert(Row("TRANSFER_PUT", "B-01-01", "CTN", 0.1));
            moves = (TransferPickLine[])Ui.Call(flow, "CreateTransactions");
            // 2 + 0.1 = 2.1 CTN, compared to 6 decimals; the extra tenth is accepted rather than
            // refused.
            Assert.Equal(2.1, moves.Single(t => t.ItemUnit == "CTN").Qty, 6);

            // two picks of the same stock are one row of their sum for the put away
            store.Insert(Row("TRANSFER_PICK", "A-01-01", "EA", 2));
            // A put header built after the second pick shows 33 + 2 = 35 for the one stock row.
            var put = new TransferPutHeader("TRANSFER_PUT", pick);
            put.Initialise();
            Assert.Equal(new double?[] { 35 }, put.GetItemInventory("WIDGET").Select(i => i.InventoryQty));

            // more put away than picked is refused
            store.Insert(Row("TRANSFER_PUT", "A-01-02", "EA", 3));
            // The call goes through reflection, which wraps the thrown error, so the message is
            // read from InnerException.
            var e = Assert.Throws<TargetInvocationException>(() => Ui.Call(flow, "CreateTransactions"));
            Assert.StartsWith("Internal Error", e.InnerException.Message);

            // all from a location: one pick per stock row there, one line per item
            pick.ResetPickings();
            // The picks are reset first so that the location picks are the only ones. The current
            // location must be set before CreateLocationPics.
            pick.SetCurrentLocation(LocationHelper.Find("MAIN", "A-01-01"));
            pick.CreateLocationPics();
            var stock = DbStores.Stores[DbStores.DataStore.TransferDbStore].Select<Inventory>().Where(i => i.LocationCode == "A-01-01").ToArray();
            Assert.Equal(stock.Length, pick.GetPicks().Count());
            // Both lists are sorted before the comparison, so the order in which items come does
            // not matter.
            Assert.Equal(stock.Select(i => i.ItemCode).Distinct().OrderBy(c => c), pick.GetLines().Select(l => l.GetLineCode()).OrderBy(c => c));
            // The store is cleared again so the next test starts empty.
            pick.ResetPickings();
        }

        const string Bolt = "9300000000066", Nut = "9300000000073";

        static double Stock(string item, string location) => TestEnvironment.Stock(item, "MAIN:" + location);

        /// <summary>
        /// The final check uses this index order. 0 and 1 are the bolt's source and destination, 2
        /// and 3 are the nut's, and 4 and 5 are each item's stock at A-01-02, which must not
        /// change.
        /// </summary>
        static double[] Stocks() => new[] { Stock("BOLT", "B-01-02"), Stock("BOLT", "A-01-01"), Stock("NUT", "B-01-02"), Stock("NUT", "B-01-01"),
            Stock("BOLT", "A-01-02"), Stock("NUT", "A-01-02") };

        /// <summary>
        /// The row is selected and focused before the handler runs, as a tap would leave it.
        /// </summary>
        static void Tap(Form f, string list, int row, string handler)
        {
            var lv = Ui.Field<ListView>(f, list);
            lv.Items[row].Selected = true;
            lv.FocusedItem = lv.Items[row];
            Ui.Call(f, handler, f, EventArgs.Empty);
        }

        /// <summary>
        /// Only sets up the answer for the next menu prompt. The row is taken by its position in
        /// the menu, named at each call.
        /// </summary>
        static void Choose(Ui ui, int row) => ui.On<FormMenuPrompt>(m => Tap(m, "listViewMenu1", row, "OnItemSelected"));

        [Fact]
        public void TransferTwoItemsFromOneLocationEachToItsOwnDestination()
        {
            // Deleting the transfer pick store starts the run with no leftover picks.
            new TransferPickHeader("TRANSFER_PICK").GetPickStore().Delete();
            var before = Stocks();
            double[] declined = null;
            var confirmRows = 0;
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                // B-01-02 is the source for both items.
                ui.On<FormSelectLocation>(f => Ui.Scan(f, "B-01-02"));
                Choose(ui, 1); // Individual Items
                ui.On<FormPickLines>(f =>
                {
                    Ui.Scan(f, Bolt);
                    Ui.Scan(f, Nut);
                    Choose(ui, 2); // Finish Picking
                    Choose(ui, 0); // All to one location, declined, then back to the menu
                    // In the declined path, A-01-02 is scanned, the confirm list is left with Back
                    // and the pick screen closes. The stocks read then must equal those from
                    // before, because nothing moved.
                    ui.On<FormSelectLocation>(l => Ui.Scan(l, "A-01-02"))
                    .On<FormConfirmList>(c => Ui.Field<Button>(c, "btnBack").PerformClick())
                    .On<FormPickLines>(p =>
                    {
                        declined = Stocks();
                        p.Close();
                    });
                    Choose(ui, 1); // Multiple Locations
                    ui.On<FormPickLines>(p =>
                    {
                        // B-01-02 is refused as a destination because it is the source, which
                        // gives the first message. A-01-01 then takes one bolt and B-01-01 one
                        // nut.
                        foreach (var code in new[] { "B-01-02", Bolt, "A-01-01", Bolt, "B-01-01", Nut })
                            Ui.Scan(p, code);
                        Choose(ui, 2); // Done
                        ui.On<FormConfirmList>(c =>
                        {
                            confirmRows = Ui.Field<ListView>(c, "lvRows").Items.Count;
                            Ui.Field<Button>(c, "btnConfirm").PerformClick();
                        });
                        // The menu prompt is answered with Done. The confirm list then shows one
                        // row per item, 2 here, and Confirm moves the stock.
                        Ui.Call(p, "menu_Click", p, EventArgs.Empty);
                    });
                    Ui.Call(f, "menu_Click", f, EventArgs.Empty);
                });
                new TransferProgramFlow(parent).Execute();

                Assert.Equal(new[] { "Source and destination location can't be the same.", "Transfer completed successfully!" }, ui.Messages);
                Assert.True(ui.Done);
            }
            Assert.Equal(2, confirmRows);
            Assert.Equal(before, declined);
            // Each item left B-01-02 by one and reached its own destination, while A-01-02 is
            // unchanged.
            Assert.Equal(new[] { before[0] - 1, before[1] + 1, before[2] - 1, before[3] + 1, before[4], before[5] }, Stocks());
        }

        [Fact]
        public void QuickTransferMovesAScannedItemFromALocationThatHoldsIt()
        {
            var before = Stock("BOLT", "B-01-02");
            var to = Stock("BOLT", "A-01-02");
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                ui.On<FormSelectItemToTransfer>(f =>
                {
                    // A-01-02 is tried first and refused with the first message; B-01-02 is then
                    // taken.
                    ui.On<FormEnterSourceLocation>(e =>
                    {
                        foreach (var code in new[] { "A-01-02", "B-01-02" })
                        {
                            Ui.Field<TextBox>(e, "tbEntry").Text = code;
                            Ui.Field<Button>(e, "btnOk").PerformClick();
                        }
                    })
                    .On<FormPickItemDetails>(d =>
                    {
                        // Three bolts are moved to A-01-02, and Yes answers the question that
                        // follows.
                        Ui.Field<TextBox>(d, "tbQty").Text = "3";
                        Ui.Call(d, "btnSelect_Click", d, EventArgs.Empty);
                    })
                    .On<FormSelectLocation>(l => Ui.Scan(l, "A-01-02"))
                    .Yes();
                    // The bolt scan starts the chain of screens set up above, and the form is
                    // closed once the scan returns.
                    Ui.Scan(f, Bolt);
                    f.Close();
                });
                new QuickTransferProgramFlow(parent).Execute();

                Assert.True(ui.Done);
                Assert.Equal("Invalid location entered or location has no inventory!", ui.Messages[0]);
                Assert.Contains("Transfer completed\nsuccessfully!", ui.Messages);
            }
            // 3 bolts moved from B-01-02 to A-01-02.
            Assert.Equal(before - 3, Stock("BOLT", "B-01-02"));
            Assert.Equal(to + 3, Stock("BOLT", "A-01-02"));
        }
    }
}
