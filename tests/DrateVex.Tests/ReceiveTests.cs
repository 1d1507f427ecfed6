/*
 * Drives the receiving, put-away, pallet store and pallet label screens end to end through the Ui
 * harness. The harness answers each form as it opens with the handlers queued by On, in queue
 * order, and records the text of every message box in Messages. Each test reads stock or master
 * rows from TestEnvironment before the flow runs and checks the difference afterwards, so the
 * results hold whatever quantities the warehouse data starts with. The Receipt helper changes the
 * global ProgramSettings, and the test that calls it restores them in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.PalletPut;
using DrateVex.PutAway;
using DrateVex.Receivals;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class ReceiveTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so TestEnvironment.Warehouse runs before
        /// each one.
        /// </summary>
        public ReceiveTests()
        {
            TestEnvironment.Warehouse();
        }

        /// <summary>Enters a quantity on a device whose culture writes decimals with a comma.</summary>
        static void Enter(FormPickItemDetails d, string qty)
        {
            // The text is set before the culture changes, so only the click handler, which reads
            // and parses the quantity, runs under de-DE.
            Ui.Field<TextBox>(d, "tbQty").Text = qty;
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Ui.Call(d, "btnSelect_Click", d, EventArgs.Empty);
            }
            finally
            {
                // Restored in finally so that a failing click cannot leave later tests on this
                // thread running under de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Calls the form's private submit handler by name through Ui.Call.
        /// </summary>
        static void Submit(FormPickLines p) => Ui.Call(p, "btnSubmit_Click", p, EventArgs.Empty);

        [Fact]
        public void ReceivePoInFullAndInPart()
        {
            var widget = TestEnvironment.Stock("WIDGET", "MAIN:RECEIVING");
            string[] offered = null;
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                ui.On<FormSelect>(f =>
                {
                    Ui.Call(f, "btnSync_Click", f, EventArgs.Empty);
                    // The order number is scanned in lower case here and in upper case on the
                    // second visit, and both find PO1001.
                    Ui.Scan(f, "po1001");
                })
                .On<FormPickLines>(p =>
                {
                    // A location scan sets where the next item goes. The first item lands in
                    // RECEIVING; the pallet scan then sends the second item onto PAL000800.
                    Ui.Scan(p, "RECEIVING");
                    Ui.Scan(p, "9300000000011");
                    Ui.Scan(p, "PAL000800");
                    Ui.Scan(p, "9300000000028");
                    // The handlers queued after this one are used in the order the forms open: two
                    // quantity screens (24, then 3.5), then two Yes answers, then the order list
                    // again.
                    Submit(p);
                })
                .On<FormPickItemDetails>(d => Enter(d, "24"))
                .On<FormPickItemDetails>(d => Enter(d, "3.5"))
                .Yes().Yes()
                .On<FormSelect>(f =>
                {
                    Ui.Call(f, "btnSync_Click", f, EventArgs.Empty);
                    Ui.Scan(f, "PO1001");
                })
                .On<FormPickLines>(p =>
                {
                    // Captures each line the reopened order still offers as "code qty", read from
                    // the row tags.
                    offered = Ui.Field<ListView>(p, "listViewOrderLines").Items.Cast<ListViewItem>().Select(i => (IPickableLine)i.Tag).Select(l => l.GetLineCode() + " " + l.GetQtyRequired()).ToArray();
                    // Closing the pick screen without submitting returns to FormSelect, whose last
                    // handler closes it and ends the flow.
                    p.Close();
                })
                .On<FormSelect>(f => f.Close());
                new ReceivalProgramFlow(parent).Execute();
                // The collected messages become the failure text, so a flow that stalls shows what
                // it reported.
                Assert.True(ui.Done, string.Join("|", ui.Messages));
                Assert.Contains("Order submitted successfully. Please select a new order.", ui.Messages);
            }
            // Worked numbers: the first line received 24 and has 0 left; the second received 3.5
            // of 10 and keeps 6.5. That leaves "GADGET 6.5" as the only offered line.
            var lines = TestEnvironment.Master<PurchaseLines>().Where(l => l.OrderNumber == "PO1001").OrderBy(l => l.LineNumber).ToArray();
            Assert.Equal(new double?[] { 24, 3.5 }, lines.Select(l => l.TotalReceiptQty));
            Assert.Equal(new double?[] { 0, 6.5 }, lines.Select(l => l.RemainingQty));
            Assert.Equal(widget + 24, TestEnvironment.Stock("WIDGET", "MAIN:RECEIVING"));
            Assert.Equal(3.5, TestEnvironment.Stock("GADGET", "MAIN:PAL000800"));
            Assert.Equal(new[] { "GADGET 6.5" }, offered);
        }

        [Fact]
        public void ReceivingMoreThanOrderedAsks()
        {
            // The -1 starting values make a result that was never read fail the checks below.
            double declined = -1, refused = -1, kept = -1, more = 0;
            string prompt = null;
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                ui.On<FormSelect>(f => Ui.Scan(f, "PO1001"))
                .On<FormPickLines>(p =>
                {
                    var order = Ui.Field<IPickableOrder>(p, "_order");
                    var line = order.GetLines().Single(l => l.GetLineCode() == "GADGET");
                    // The prompt text comes from the order itself, so the message assertion does
                    // not depend on its wording.
                    prompt = order.GetMessage(OrderMessage.PromptToAllowOverpick);
                    more = line.GetQtyRequired() + 1;
                    Ui.Scan(p, "RECEIVING");
                    // Each pass queues its own handlers from inside the pick screen handler, just
                    // before the scan that opens the detail screen. This first pass answers the
                    // prompt with No and then closes the detail screen.
                    ui.On<FormPickItemDetails>(d => { Enter(d, more.ToString()); d.Close(); }).No();
                    Ui.Scan(p, "9300000000028");
                    declined = line.GetQtyPicked();
                    // The mode is changed on the live configuration object. With NotAllowed no
                    // prompt appears; the OverPickedException text is shown instead, as the
                    // message assertion expects.
                    order.GetUiConfiguration().AllowOverPick = OverPickMode.NotAllowed;
                    ui.On<FormPickItemDetails>(d => { Enter(d, more.ToString()); d.Close(); });
                    Ui.Scan(p, "9300000000028");
                    refused = line.GetQtyPicked();
                    order.GetUiConfiguration().AllowOverPick = OverPickMode.Prompt;
                    // This pass has no Close: accepting the prompt finishes the detail screen.
                    ui.On<FormPickItemDetails>(d => Enter(d, more.ToString())).Yes();
                    Ui.Scan(p, "9300000000028");
                    kept = line.GetQtyPicked();
                    // The pickings are reset and the screens closed, so nothing is submitted; only
                    // the picked quantities were needed.
                    line.ResetPickings();
                    ui.On<FormSelect>(f => f.Close());
                    p.Close();
                });
                new ReceivalProgramFlow(parent).Execute();
                Assert.True(ui.Done, string.Join("|", ui.Messages));
                Assert.Equal(new[] { prompt, new OverPickedException().Message, prompt }, ui.Messages);
            }
            Assert.Equal(0, declined);
            Assert.Equal(0, refused);
            Assert.Equal(more, kept);
        }

        /// <summary>
        /// Opens PO1002 through the flow with these settings; returns the receipt a line starts
        /// with ("W:L qty"), or null when the pick screen did not open.
        /// </summary>
        static string Receipt(string location, string qty, out string[] messages)
        {
            // Both settings are global to the process; the calling test saves and restores them.
            ProgramSettings.Instance.Receiving_Location = location;
            ProgramSettings.Instance.Receive_DefaultQty = qty;
            string receipt = null;
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                ui.On<FormSelect>(f => Ui.Scan(f, "PO1002"));
                // "<PROMPT>" makes the flow ask for a location, which is answered with B-01-01.
                if (location == "<PROMPT>")
                    ui.On<FormSelectLocation>(f => Ui.Scan(f, "B-01-01"));
                ui.On<FormPickLines>(p =>
                {
                    // CreatePick shows the warehouse, location and quantity a new pick starts
                    // with, without adding it to the line.
                    var pick = Ui.Field<IPickableOrder>(p, "_order").GetLines().Single().CreatePick();
                    receipt = pick.Warehouse + ":" + pick.Location + " " + pick.Qty;
                    p.Close();
                })
                .On<FormSelect>(f => f.Close());
                new ReceivalProgramFlow(parent).Execute();
                messages = ui.Messages.ToArray();
            }
            return receipt;
        }

        [Fact]
        public void ReceivingLocationAndQuantityDefaults()
        {
            var settings = ProgramSettings.Instance;
            var location = settings.Receiving_Location;
            var qty = settings.Receive_DefaultQty;
            // Fetches the receive data store once, before the four flow runs.
            Comms.Instance.GetData(DbStores.DataStore.ReceiveDbStore);
            try
            {
                // Worked cases: "<ALL>" starts the pick at 12, a bare location is taken in MAIN,
                // and "<DEFAULT>" resolves to A-01-02. MAIN:NOWHERE stops the flow with an error
                // before the pick screen, so no receipt is read.
                Assert.Equal("MAIN:B-01-01 12", Receipt("<PROMPT>", "<ALL>", out _));
                Assert.Equal("MAIN:B-01-02 5", Receipt("B-01-02", "5", out _));
                Assert.Equal("MAIN:A-01-02 2", Receipt("<DEFAULT>", "2", out _));
                Assert.Null(Receipt("MAIN:NOWHERE", "1", out var messages));
                Assert.Equal(new[] { "Incorrect receive location has been configured! \nL/C:MAIN:NOWHERE" }, messages);
            }
            finally
            {
                // Restored in finally so that a failed assertion cannot change the receiving
                // defaults for later tests.
                settings.Receiving_Location = location;
                settings.Receive_DefaultQty = qty;
            }
        }

        [Fact]
        public void PutAwayMovesStockToTheScannedLocation()
        {
            // Sums the outstanding put-away quantity for GADGET, counting a null quantity as 0.
            double Work() => TestEnvironment.Master<PutAwayLine>().Where(l => l.ItemCode == "GADGET").Sum(l => l.InventoryQty ?? 0);
            var from = TestEnvironment.Stock("GADGET", "MAIN:RECEIVING");
            var to = TestEnvironment.Stock("GADGET", "MAIN:B-01-01");
            var work = Work();
            // put-away work of a serial-tracked item, as a receipt of DRILL SN2303 leaves it
            using (var db = new ModelDataStore(Path.Combine(TestEnvironment.ServerData, "master.db")))
            {
                // AddEntities is called on the new store object before the insert.
                db.AddEntities();
                db.Insert(new PutAwayLine { SysUniqueId = 2303, ItemCode = "DRILL", WarehouseCode = "MAIN", LocationCode = "RECEIVING", InventoryUnit = "EA", InventoryQty = 1, SerialNo = "SN2303" });
            }
            string serial = null;
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                ui.On<FormPickLines>(p =>
                {
                    // The serial number on the put-away line carries into the pick the line
                    // creates.
                    serial = Ui.Field<IPickableOrder>(p, "_order").GetLines().Single(l => l.GetLineCode() == "DRILL").CreatePick().SerialNo;
                    // The destination is scanned before the item; the quantity screen queued next
                    // enters 3.
                    Ui.Scan(p, "B-01-01");
                    Ui.Scan(p, "9300000000028");
                    Submit(p);
                })
                .On<FormPickItemDetails>(d => Enter(d, "3"));
                new PutAwayProgramFlow(parent).Execute();
                Assert.True(ui.Done, string.Join("|", ui.Messages));
                Assert.Equal(new[] { "Items submitted successfully." }, ui.Messages);
            }
            // The 3 moved leaves RECEIVING, arrives at B-01-01 and comes off the outstanding
            // put-away work.
            Assert.Equal(from - 3, TestEnvironment.Stock("GADGET", "MAIN:RECEIVING"));
            Assert.Equal(to + 3, TestEnvironment.Stock("GADGET", "MAIN:B-01-01"));
            Assert.Equal(work - 3, Work());
            Assert.Equal("SN2303", serial);
        }

        [Fact]
        public void StorePalletMovesItsStockToTheLocation()
        {
            var to = TestEnvironment.Stock("CRATE", "MAIN:B-01-02");
            using (var ui = new Ui())
            using (var parent = new FormBase())
            {
                ui.On<FormEnterPallet>(f =>
                {
                    // An item barcode at the pallet prompt is refused with the not-a-pallet
                    // message, and the screen stays open for the next scan.
                    Ui.Scan(f, "9300000000011");
                    Ui.Scan(f, "PAL000900");
                    // Scanning a location after the pallet stores it there, as the second message
                    // reports.
                    Ui.Scan(f, "B-01-02");
                    f.Close();
                });
                new PalletPutProgramFlow(parent).Execute();
                Assert.Equal(new[] { "The scanned barcode isn't a pallet!", "Pallet PAL000900\nstored in B-01-02" }, ui.Messages);
            }
            // All 8 CRATE on the pallet move, so none are left on PAL000900.
            Assert.Equal(0, TestEnvironment.Stock("CRATE", "MAIN:PAL000900"));
            Assert.Equal(to + 8, TestEnvironment.Stock("CRATE", "MAIN:B-01-02"));
        }

        [Fact]
        public void PalletLabelsTakeACountFrom1To100()
        {
            var file = Path.Combine(TestEnvironment.ServerData, "labels.txt");
            // Counts the pallet label lines in the file the labels are written to; a missing file
            // counts as 0.
            int Printed() => File.Exists(file) ? File.ReadAllLines(file).Count(l => l.StartsWith("PALLET PAL")) : 0;
            var before = Printed();
            using (var ui = new Ui())
            {
                ui.On<FormPrintPalletLabels>(f =>
                {
                    var qty = Ui.Field<TextBox>(f, "tbQty");
                    var print = Ui.Field<Button>(f, "btnPrint");
                    // 101 is outside 1 to 100 and is refused without printing; the second click
                    // with 3 prints three labels.
                    qty.Text = "101";
                    print.PerformClick();
                    qty.Text = "3";
                    print.PerformClick();
                });
                using (var f = new FormPrintPalletLabels())
                    f.Execute();
                Assert.Equal(new[] { "Invalid number entered! Number can be between 1-100", "Labels created!" }, ui.Messages);
            }
            Assert.Equal(before + 3, Printed());
        }
    }
}
