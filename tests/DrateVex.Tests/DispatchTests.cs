/*
 * Drives the dispatch, scan-pack and consolidation flows end to end against the test server. Each
 * test sets program settings, scripts the forms it expects through the Ui helper, and runs a
 * program flow. It then checks the server's master data, stock and locks. The constructor
 * snapshots the settings as a string and Dispose loads it back, so setting changes made in one
 * test do not carry into the next. Lock acts as a second server session that plants or reads a
 * lock, and OrderList, Choose and CartonOf are scripted steps shared by the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Consolidation;
using DrateVex.Dispatch;
using DrateVex.Model;
using DrateVex.ScanPack;
using OpenNETCF.ORM;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class DispatchTests : IDisposable
    {
        /// <summary>
        /// Item barcodes that the tests scan for the WIDGET and GADGET lines.
        /// </summary>
        const string Widget = "9300000000011", Gadget = "9300000000028";
        readonly string _settings;

        public DispatchTests()
        {
            TestEnvironment.Warehouse();
            Comms.Instance.SetEmployee("Anna Berg");
            _settings = ProgramSettings.Instance.SaveToString();
        }

        public void Dispose() => ProgramSettings.Instance.LoadFromString(_settings);

        /// <summary>The delivery's lock holder as the server tells another session; with lockAs, that session takes the lock first.</summary>
        static string Lock(string order, string category, string lockAs = null)
        {
            var ws = new localhost.DrateVex { Url = TestEnvironment.ServerUrl };
            // The Login reply is split into lines. The last line starting with Token= gives the
            // session token once its 6-character prefix is cut off.
            var token = ws.Login("").Split('\n').Last(l => l.StartsWith("Token=")).Substring(6).Trim();
            var type = typeof(SalesDeliveryHeader).ToString();
            // Without lockAs the call only reads the lock. With lockAs, the second session first
            // sets its user and takes the lock, so the app under test meets a lock held by someone
            // else.
            if (lockAs != null)
            {
                ws.SetUser(token, lockAs);
                ws.AcquireLock(token, type, order, category);
            }
            // Returns the holder's name. The pick-and-pack test expects an empty string once the
            // order has been submitted.
            return ws.IsLocked(token, type, order, 0, category);
        }

        /// <summary>Syncs the order list, scans the order (then does more) and leaves the list.</summary>
        static void OrderList(Ui ui, string order, Action more = null)
        {
            ui.On<FormSelect2>(list =>
            {
                // The list is synced from the server before the order is scanned into it.
                Ui.Call(list, "btnSync_Click", list, EventArgs.Empty);
                Ui.Scan(list, order);
                more?.Invoke();
                // More runs between the two scans. In the pick-and-pack test, the handlers
                // registered inside more serve the second visit of the order, and those registered
                // before Execute serve the first.
                if (more != null)
                    Ui.Scan(list, order);
                list.Close();
            });
        }

        /// <summary>
        /// Selects the row tagged with tag and confirms it, or closes the list when no row has that
        /// tag, as with null. Either way it returns every offered tag, sorted, so a test can
        /// compare what was offered.
        /// </summary>
        static string[] Choose(FormSelect2 f, string tag)
        {
            var rows = Ui.Field<ListView>(f, "listViewLines1").Items.Cast<ListViewItem>().ToArray();
            var row = rows.FirstOrDefault(i => (string)i.Tag == tag);
            if (row == null)
                f.Close();
            else
            {
                row.Selected = true;
                Ui.Call(f, "miSelect_Click", f, EventArgs.Empty);
            }
            return rows.Select(i => (string)i.Tag).OrderBy(t => t).ToArray();
        }

        /// <summary>
        /// Barcode of the first carton the server holds for the delivery. First throws when the
        /// delivery has none.
        /// </summary>
        static string CartonOf(int delivery) => TestEnvironment.Master<Carton>().First(c => c.DeliveryNo == delivery).Barcode;

        [Fact]
        public void PickAndPackPrintsLabelsTakesOverALockAndSubmitsThePicks()
        {
            var s = ProgramSettings.Instance;
            // Labels are printed, cartons are used and validated, and orders are locked. Category
            // split, the volume prompt and stock validation are off.
            s.Dispatch_PrintCartonLabels = s.Dispatch_UseCartonLabels = s.Dispatch_ValidateCartons = s.Dispatch_LockOrders = true;
            s.Dispatch_SplitPickingByCategory = s.Dispatch_PromptForVolumetricInfo = s.Dispatch_ValidatePicksAgainstInventory = false;
            var before = TestEnvironment.Stock("WIDGET", "MAIN:A-01-01");
            // Ben Carter's session holds the lock on the whole order, with no category, before the
            // app opens it.
            Lock("SO5001 (101)", null, "Ben Carter");
            using (var ui = new Ui())
            {
                OrderList(ui, "101", () =>
                {
                    // again: the labels are there (tick), Yes takes the order over
                    ui.On<FormPrintLabels>(f => Ui.Field<Button>(f, "btnSelect").PerformClick()).Yes()
                        .On<FormPickLines>(p =>
                        {
                            Ui.Scan(p, CartonOf(101));
                            foreach (var n in Enumerable.Range(0, 5))
                                Ui.Scan(p, Widget);
                            // the gadget line is completed short: the order is complete and goes up
                            var lv = Ui.Field<ListView>(p, "listViewOrderLines");
                            lv.Items.Cast<ListViewItem>().Single(i => ((IPickableLine)i.Tag).GetLineCode() == "GADGET").Selected = true;
                            ui.On<FormMenuPrompt>(m =>
                            {
                                var menu = Ui.Field<ListView>(m, "listViewMenu1");
                                // Focusing the Complete Line entry and calling OnItemSelected
                                // picks it, as a tap would.
                                menu.FocusedItem = menu.Items.Cast<ListViewItem>().First(i => (MenuAction)i.Tag == MenuAction.CompleteLine);
                                Ui.Call(m, "OnItemSelected", m, EventArgs.Empty);
                            }).Yes();
                            // Opening the menu brings up FormMenuPrompt. Its handler picks
                            // Complete Line, and the chained Yes answers the question that
                            // follows.
                            Ui.Call(p, "menu_Click", p, EventArgs.Empty);
                        });
                });
                // labels are printed first; the order is Ben's, and No leaves it to him
                ui.On<FormPrintLabels>(f =>
                {
                    // Two labels are asked for, so the assertions expect two cartons for delivery
                    // 101.
                    Ui.Field<TextBox>(f, "tbQty").Text = "2";
                    Ui.Call(f, "btnSelectUoM_Click", f, EventArgs.Empty);
                }).Yes().No();
                new DispatchProgramFlow().Execute();
                // The message comes from the first visit, where No left the order to Ben.
                Assert.Contains("This order/category is already in use by Ben Carter\nContinue?", ui.Messages);
                Assert.True(ui.Done);
            }
            var cartons = TestEnvironment.Master<Carton>().Where(c => c.DeliveryNo == 101).ToArray();
            var picks = TestEnvironment.Master<DispatchPickLines>().Where(p => p.DeliveryNo == 101).ToArray();
            Assert.Equal(2, cartons.Length);
            // Every pick went into the carton that was scanned, the first of the two.
            Assert.All(picks, p => Assert.Equal(cartons[0].Barcode, p.Carton));
            // Five widget scans give five picks of 1, and the gadget line completed short gives
            // one pick of 0.
            Assert.Equal(new[] { 1.0, 1, 1, 1, 1 }, picks.Where(p => p.ItemCode == "WIDGET").Select(p => p.Qty));
            Assert.Equal(0, picks.Single(p => p.ItemCode == "GADGET").Qty);
            Assert.Equal("Picked", TestEnvironment.Master<SalesDeliveryHeader>().Single(h => h.DeliveryNo == 101).PickedStatus);
            // Submitting took the 5 widgets off A-01-01 in the server's stock.
            Assert.Equal(before - 5, TestEnvironment.Stock("WIDGET", "MAIN:A-01-01"));
            // After submit no one holds the lock, so reading it returns an empty string.
            Assert.Equal("", Lock("SO5001 (101)", null));
        }

        [Fact]
        public void SplitPickingOffersEachCategoryAndAnotherWhenOneIsInUse()
        {
            var s = ProgramSettings.Instance;
            s.Dispatch_SplitPickingByCategory = s.Dispatch_LockOrders = true;
            s.Dispatch_PrintCartonLabels = s.Dispatch_UseCartonLabels = s.Dispatch_PromptForVolumetricInfo = s.Dispatch_ValidatePicksAgainstInventory = false;
            // Ben holds only the FRAGILE category of order 103.
            Lock("SO5003 (103)", "FRAGILE", "Ben Carter");
            var offered = new List<string[]>();
            var lines = 0;
            using (var ui = new Ui())
            {
                OrderList(ui, "103");
                // The first category list is answered with FRAGILE, and No declines the in-use
                // question. A second list is answered with DRY. After the picking, a third list is
                // closed by Choose(null), which matches no row.
                ui.On<FormSelect2>(c => offered.Add(Choose(c, "FRAGILE"))).No()
                    .On<FormSelect2>(c => offered.Add(Choose(c, "DRY")))
                    .On<FormPickLines>(p =>
                    {
                        lines = Ui.Field<ListView>(p, "listViewOrderLines").Items.Count;
                        Ui.Scan(p, Widget);
                        Ui.Scan(p, Widget);
                    })
                    .On<FormSelect2>(c => offered.Add(Choose(c, null)));
                new DispatchProgramFlow().Execute();
                Assert.Contains("This order/category is already in use by Ben Carter\nContinue?", ui.Messages);
                Assert.True(ui.Done);
            }
            // offered[0] has both categories. offered[2], shown after DRY was picked, has only
            // FRAGILE left.
            Assert.Equal(new[] { "DRY", "FRAGILE" }, offered[0]);
            Assert.Equal(new[] { "FRAGILE" }, offered[2]);
            // The DRY category shows one line on the pick screen.
            Assert.Equal(1, lines);
            var picks = TestEnvironment.Master<DispatchPickLines>().Where(p => p.DeliveryNo == 103).ToArray();
            // Two widget scans give a total of 2, all recorded under DRY.
            Assert.Equal(2, picks.Sum(p => p.Qty));
            Assert.All(picks, p => Assert.Equal("DRY", p.Category));
            // The unpicked GADGET line still has 1 remaining.
            Assert.Equal(1, TestEnvironment.Master<SalesDelLines>().Single(l => l.DeliveryNo == 103 && l.LineCode == "GADGET").RemainingQty);
        }

        [Fact]
        public void CartonRules()
        {
            ProgramSettings.Instance.Dispatch_UseCartonLabels = ProgramSettings.Instance.Dispatch_ValidateCartons = true;
            // The dispatch store is downloaded first. Delivery 950 and its carton 4711 are then
            // inserted straight into it.
            Comms.Instance.GetData(DbStores.DataStore.DispatchDbStore);
            var store = DbStores.Stores[DbStores.DataStore.DispatchDbStore];
            const string own = "00009312345000047117", other = "00009312345000047124";
            store.Insert(new SalesDeliveryHeader { OrderNumber = "CTN", DeliveryNo = 950, DeliveryStatus = "Open" });
            // The SSCC is the barcode without its first two characters.
            store.Insert(new Carton { ID = 4711, OrderNo = "CTN", DeliveryNo = 950, SSCC = own.Substring(2), Barcode = own });
            var order = new SalesDeliveryHeader().LoadOrders<SalesDeliveryHeader>().Single(o => o.DeliveryNo == 950);
            order.Initialise();

            // an SSCC barcode is 00 and 18 digits, the carton number at 11-18
            Assert.Equal(4711, Carton.Parse(own));
            // 19 digits, one short of a carton barcode, is refused.
            Assert.False(Carton.IsCartonBarcode("0000931234500004711"));
            // The same length with prefix 01 instead of 00 is refused.
            Assert.False(Carton.IsCartonBarcode("01009312345000047117"));
            // An item barcode given as a carton throws a plain Exception with this message.
            Assert.Equal("Invalid carton number!", Assert.Throws<Exception>(() => order.SetCurrentCarton(Widget)).Message);

            // nothing is picked before a carton, and only into a carton of the order
            Assert.Throws<MissingCartonException>(() => order.IsValidPick(null));
            Assert.Contains("does not belong", Assert.Throws<Exception>(() => order.SetCurrentCarton(other)).Message);
            order.SetCurrentCarton(own);
            // Once a carton of the order is current, the same call no longer throws.
            order.IsValidPick(null);
        }

        [Fact]
        public void ScanPackPacksADeliveryIntoACartonAndRefusesItemsNotOnIt()
        {
            var s = ProgramSettings.Instance;
            // Scan-pack has its own settings: labels, carton validation and the volume prompt are
            // all on.
            s.ScanPack_PrintCartonLabels = s.ScanPack_UseCartonLabels = s.ScanPack_ValidateCartons = s.ScanPack_PromptForVolumetricInfo = true;
            using (var ui = new Ui())
            {
                OrderList(ui, "102");
                ui.On<FormPrintLabels>(f => Ui.Call(f, "btnSelectUoM_Click", f, EventArgs.Empty)).Yes()
                    .On<FormPickLines>(p =>
                    {
                        Ui.Scan(p, CartonOf(102));
                        // The third barcode is not on delivery 102 and raises the not-ordered
                        // message. The other three become the pack lines.
                        foreach (var b in new[] { Widget, "9300000000035", Widget, Gadget })
                            Ui.Scan(p, b);
                    })
                    .On<FormEnterVolume>(v =>
                    {
                        // These values come back from the server below as 0.25/7.5.
                        Ui.Field<TextBox>(v, "tbVolume").Text = "0.25";
                        Ui.Field<TextBox>(v, "tbWeight").Text = "7.5";
                        Ui.Field<Button>(v, "btnOk").PerformClick();
                    });
                new ScanPackProgramFlow().Execute();
                Assert.Contains(ui.Messages, m => m.StartsWith("You are trying to pick something that is not ordered."));
                Assert.True(ui.Done);
            }
            var packs = TestEnvironment.Master<ScanPackPickLines>().Where(p => p.DeliveryNo == 102).ToArray();
            Assert.Equal(new[] { "WIDGET", "WIDGET", "GADGET" }, packs.Select(p => p.ItemCode));
            Assert.All(packs, p => Assert.Equal(CartonOf(102), p.Carton));
            Assert.Equal("Packed", TestEnvironment.Master<ScanPackHeader>().Single(h => h.DeliveryNo == 102).PackedStatus);
            // The server's own database is opened to read the record it wrote for the volume
            // update.
            using (var db = new ModelDataStore(Path.Combine(TestEnvironment.ServerData, "master.db")))
            {
                db.AddType(typeof(OrderVolume));
                var v = db.Select<OrderVolume>().Single(o => o.OrderNo == "SO5002 (102)");
                Assert.Equal("0.25/7.5", v.Volume + "/" + v.Weight);
            }
        }

        /// <summary>The server's record of an UpdateOrderVolumetricInfo call.</summary>
        [Entity]
        public class OrderVolume
        {
            [Field] public string OrderNo { get; set; }
            [Field] public string Volume { get; set; }
            [Field] public string Weight { get; set; }
        }

        [Fact]
        public void ConsolidateMovesTheOrdersStockToItsDestination()
        {
            // Destination location that the consolidated stock moves to.
            ProgramSettings.Instance.Consolidation_Dst_Location = "MAIN:STAGING";
            var from = TestEnvironment.Stock("WIDGET", "MAIN:A-01-01");
            var to = TestEnvironment.Stock("WIDGET", "MAIN:STAGING");
            using (var ui = new Ui())
            {
                OrderList(ui, "CO7001");
                ui.On<FormPickLines>(p =>
                {
                    foreach (var n in Enumerable.Range(0, 4))
                        Ui.Scan(p, Widget);
                    Ui.Scan(p, Gadget);
                    Ui.Scan(p, Gadget);
                    // Submit comes after 4 widgets and 2 gadgets.
                    Ui.Call(p, "btnSubmit_Click", p, EventArgs.Empty);
                });
                new ConsolidationProgramFlow(null).Execute();
                Assert.True(ui.Done);
            }
            // every line moved: the next download no longer lists the order
            Comms.Instance.GetData(DbStores.DataStore.ConsolidationDbStore);
            Assert.DoesNotContain(DbStores.Stores[DbStores.DataStore.ConsolidationDbStore].Select<ConsolidationHeader>(), h => h.OrderNumber == "CO7001");
            // The 4 widgets left A-01-01 and arrived at STAGING.
            Assert.Equal(from - 4, TestEnvironment.Stock("WIDGET", "MAIN:A-01-01"));
            Assert.Equal(to + 4, TestEnvironment.Stock("WIDGET", "MAIN:STAGING"));
        }
    }
}
