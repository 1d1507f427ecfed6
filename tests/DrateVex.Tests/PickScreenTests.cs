/*
 * Exercises the item adjust screen and the pick screen against the warehouse test data. The stock
 * test scripts FormSelectItem and FormPickItemDetails through Adjust, then checks the server's
 * stock after a failed lookup and four adjustments. Delivery builds a local delivery 900 from the
 * server's data. The pick rule test calls the line objects directly, and the last test drives
 * FormPickLines on the same delivery, with TapLine and Menu choosing rows and menu actions.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.StockAdjust;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class PickScreenTests
    {
        public PickScreenTests()
        {
            // xUnit makes a new instance for each test, so the warehouse is prepared before every
            // one.
            TestEnvironment.Warehouse();
        }

        /// <summary>Adjusts a scanned item's stock at a location by qty from the menu's screen.</summary>
        static void Adjust(Ui ui, string barcode, string location, string qty)
        {
            // The item screen takes the barcode, the details screen takes the location and
            // quantity and presses select, and Yes answers the question that follows. All of this
            // is registered before the item screen is shown.
            ui.On<FormSelectItem>(f => Ui.Scan(f, barcode))
              .On<FormPickItemDetails>(f =>
              {
                  Ui.Scan(f, location);
                  Ui.Field<TextBox>(f, "tbQty").Text = qty;
                  Ui.Field<Control>(f, "btnSelect").Select();
                  Ui.Call(f, "btnSelect_Click", f, System.EventArgs.Empty);
              })
              .Yes();
            using (var f = new FormSelectItem())
                f.ShowDialog();
        }

        [Fact]
        public void AdjustStockFromTheMenuChangesTheServersStock()
        {
            // Stock is read from the server before any change, so the assertions can be relative.
            var before = TestEnvironment.Stock("GADGET", "MAIN:B-01-02");
            var widgets = TestEnvironment.Stock("WIDGET", "MAIN:B-01-01");
            var nuts = TestEnvironment.Stock("NUT", "MAIN:B-01-02");
            // NUT starts with nothing at STAGING, which the last adjustment relies on.
            Assert.Equal(0, TestEnvironment.Stock("NUT", "MAIN:STAGING"));
            string notFound = null;
            using (var ui = new Ui())
            {
                ui.On<FormSelectItem>(f =>
                {
                    // An unknown code leaves the item screen open with a result text, so the
                    // handler closes the screen itself.
                    Ui.Scan(f, "NO-SUCH-ITEM");
                    notFound = Ui.Field<Label>(f, "lblResult").Text;
                    f.Close();
                });
                using (var f = new FormSelectItem())
                    f.ShowDialog();
                // Gadget's barcode takes 2 off B-01-02.
                Adjust(ui, "9300000000028", "B-01-02", "-2");
                // a carton barcode adjusts in cartons of 12
                Adjust(ui, "19300000000018", "B-01-01", "-1");
                // an addition is not limited by the stock at the location, nor needs any there
                Adjust(ui, "9300000000073", "B-01-02", (nuts + 10).ToString());
                // Adds 3 NUT at STAGING, where there were none.
                Adjust(ui, "9300000000073", "STAGING", "3");

                Assert.StartsWith("Item not found!", notFound);
                // One success message for each Adjust call.
                Assert.Equal(4, ui.Messages.Count(m => m == "Item updated\nsuccessfully!"));
            }
            Assert.Equal(before - 2, TestEnvironment.Stock("GADGET", "MAIN:B-01-02"));
            // Minus one carton of 12 takes 12 widgets.
            Assert.Equal(widgets - 12, TestEnvironment.Stock("WIDGET", "MAIN:B-01-01"));
            // Entering nuts + 10 adds that much on top of the existing stock. For example, 5 nuts
            // become 5 + 15 = 20, which is 2 × 5 + 10.
            Assert.Equal(2 * nuts + 10, TestEnvironment.Stock("NUT", "MAIN:B-01-02"));
            Assert.Equal(3, TestEnvironment.Stock("NUT", "MAIN:STAGING"));
        }
    
        /// <summary>
        /// A delivery of the local dispatch store with lines for WIDGET (2), DRILL (serial, 2)
        /// and SAUCE (batch and expiry, 1), their items and stock copied from the server's data.
        /// </summary>
        static SalesDeliveryHeader Delivery()
        {
            // The dispatch store is downloaded first, and the rows below are added to it.
            Comms.Instance.GetData(DbStores.DataStore.DispatchDbStore);
            var s = DbStores.Stores[DbStores.DataStore.DispatchDbStore];
            s.Insert(new SalesDeliveryHeader { OrderNumber = "RULES", DeliveryNo = 900, DeliveryStatus = "Open" });
            var n = 0;
            foreach (var item in new[] { "WIDGET", "DRILL", "SAUCE" })
            {
                n++;
                s.Insert(new SalesDelLines { OrderNumber = "RULES", DeliveryNo = 900, LineNumber = n, SysUniqueId = 90000 + n, CodeType = "Item Code",
                    LineCode = item, LineUnit = "EA", RequiredQty = n == 3 ? 1 : 2, RemainingQty = n == 3 ? 1 : 2, LineStatus = "Open" });
                // An item that is already in the store is not copied again, so its item, unit,
                // barcode and inventory rows are not duplicated.
                if (s.Select<ItemMaster>("ItemCode", item).Any())
                    continue;
                s.Insert(TestEnvironment.Master<ItemMaster>().Single(i => i.ItemCode == item));
                foreach (var u in TestEnvironment.Master<ItemUnits>().Where(i => i.ItemCode == item)) s.Insert(u);
                foreach (var b in TestEnvironment.Master<ItemBarCodes>().Where(i => i.ItemCode == item)) s.Insert(b);
                foreach (var v in TestEnvironment.Master<Inventory>().Where(i => i.ItemCode == item)) s.Insert(v);
            }
            var order = new SalesDeliveryHeader().LoadOrders<SalesDeliveryHeader>().Single(o => o.OrderNumber == "RULES");
            // The order is initialised and its pickings reset before it is returned.
            order.Initialise();
            order.ResetPickings();
            return order;
        }

        /// <summary>
        /// Single throws if the order has no line with that code, or more than one.
        /// </summary>
        static IPickableLine Line(IPickableOrder o, string item) => o.GetLines().Single(l => l.GetLineCode() == item);

        /// <summary>
        /// Builds a pick in warehouse MAIN without adding it to the line, so a test can validate it
        /// first.
        /// </summary>
        static IPick Pick(IPickableLine line, double qty, string location, string serial = null)
        {
            var p = line.CreatePick();
            p.Qty = qty;
            p.Warehouse = "MAIN";
            p.Location = location;
            p.SerialNo = serial;
            return p;
        }

        [Fact]
        public void PickRulesOfTheLines()
        {
            // Stock validation stays off until the last part of this test turns it on.
            ProgramSettings.Instance.Dispatch_ValidatePicksAgainstInventory = false;
            var order = Delivery();
            var widget = Line(order, "WIDGET");

            // over-pick: raised, for the screens to ask or refuse, unless the configuration allows it
            order.GetUiConfiguration().AllowOverPick = OverPickMode.Prompt;
            // 3 against a requirement of 2 is an over-pick. Prompt raises it, and Allow lets the
            // same pick pass.
            Assert.Throws<OverPickedException>(() => widget.IsValidPick(Pick(widget, 3, "A-01-01")));
            order.GetUiConfiguration().AllowOverPick = OverPickMode.Allow;
            widget.IsValidPick(Pick(widget, 3, "A-01-01"));

            // every attribute the item tracks is asked for
            var sauce = Line(order, "SAUCE");
            // SAUCE tracks both batch and expiry, and the exception names each missing field.
            var need = Assert.Throws<NeedMoreDataException>(() => sauce.IsValidPick(Pick(sauce, 1, "A-01-02")));
            Assert.Contains("batch", need.NeededFields);
            Assert.Contains("expiry date", need.NeededFields);
            // the expiry dates offered leave out stock without one
            Assert.Equal(new[] { "30.06.2030" }, sauce.GetExpiryDates());
            Assert.Empty(widget.GetExpiryDates());

            // a carton of 12 counts as 12 each on the line
            var carton = widget.CreatePickByBarcode("19300000000018");
            Assert.Equal("CTN", carton.ItemUnit);
            // Adding that single pick makes the line's picked quantity 12.
            widget.AddPick(carton);
            Assert.Equal(12, widget.GetQtyPicked());

            // one serial number once
            var drill = Line(order, "DRILL");
            drill.AddPick(Pick(drill, 1, "B-01-01", "SN1001"));
            // The same serial number a second time is refused, and a different one passes.
            Assert.Throws<SerialNumberAlreadyPickedException>(() => drill.IsValidPick(Pick(drill, 1, "B-01-01", "SN1001")));
            drill.IsValidPick(Pick(drill, 1, "B-01-01", "SN1002"));

            // with stock validation, a pick where there is no stock is refused
            ProgramSettings.Instance.Dispatch_ValidatePicksAgainstInventory = true;
            // The finally block restores the shared setting even if an assertion fails.
            try
            {
                // B-01-02 has no widget stock, while B-01-01 does.
                Assert.Throws<NoEnoughInventoryForThePickException>(() => widget.IsValidPick(Pick(widget, 1, "B-01-02")));
                widget.IsValidPick(Pick(widget, 1, "B-01-01"));
            }
            finally
            {
                ProgramSettings.Instance.Dispatch_ValidatePicksAgainstInventory = false;
            }
        }
    
        static void TapLine(FormPickLines f, string item)
        {
            // Both selection and focus are set on the row. First throws if no row has the item
            // code.
            var lv = Ui.Field<ListView>(f, "listViewOrderLines");
            var row = lv.Items.Cast<ListViewItem>().First(i => ((IPickableLine)i.Tag).GetLineCode() == item);
            row.Selected = true;
            lv.FocusedItem = row;
        }

        /// <summary>Chooses a menu action and answers its question with Yes.</summary>
        static void Menu(FormPickLines f, MenuAction action, Ui ui)
        {
            ui.On<FormMenuPrompt>(m =>
            {
                var lv = Ui.Field<ListView>(m, "listViewMenu1");
                lv.FocusedItem = lv.Items.Cast<ListViewItem>().First(i => (MenuAction)i.Tag == action);
                Ui.Call(m, "OnItemSelected", m, EventArgs.Empty);
            }).Yes();
            // menu_Click opens FormMenuPrompt, whose handler picks the action.
            Ui.Call(f, "menu_Click", f, EventArgs.Empty);
        }

        [Fact]
        public void PickScreenScansEntersResetsAndCompletesLines()
        {
            var order = Delivery();
            // NotAllowed makes the third widget scan fail with the over-pick message.
            order.GetUiConfiguration().AllowOverPick = OverPickMode.NotAllowed;
            string drillItem = null, sauceItem = null;
            bool sauceSerial = true, sauceBatch = false;
            int inventoryRows = 0;
            double picked = 0, drillPicked = 0;
            using (var ui = new Ui())
            using (var f = new FormPickLines())
            {
                ui.On<FormPickLines>(p =>
                {
                    // three scans of a line of 2: the third is refused
                    foreach (var n in Enumerable.Range(0, 3))
                        Ui.Scan(p, "9300000000011");
                    // Read straight after the scans: 2, because the third was refused.
                    picked = Line(order, "WIDGET").GetQtyPicked();

                    // a tapped line opens its entry screen; each line shows its own fields
                    ui.On<FormPickItemDetails>(d =>
                    {
                        drillItem = Ui.Field<Label>(d, "lblItem").Text;
                        // Scanning the serial on the drill's screen gives the drill line its one
                        // pick, as drillPicked later shows.
                        Ui.Scan(d, "SN1002");
                        d.Close();
                    });
                    TapLine(p, "DRILL");
                    Ui.Call(p, "listViewLines1_ItemActivate", p, EventArgs.Empty);
                    ui.On<FormPickItemDetails>(d =>
                    {
                        sauceItem = Ui.Field<Label>(d, "lblItem").Text;
                        sauceSerial = Ui.Field<Control>(d, "pnlSerial").Visible;
                        sauceBatch = Ui.Field<Control>(d, "pnlBatch").Visible;
                        // The inventory list opened from the SAUCE screen is counted and closed;
                        // one row is expected.
                        ui.On<FormSelect>(v => { inventoryRows = Ui.Field<ListView>(v, "listViewLines1").Items.Count; v.Close(); });
                        Ui.Call(d, "btnViewInventory_Click", d, EventArgs.Empty);
                        d.Close();
                    });
                    TapLine(p, "SAUCE");
                    Ui.Call(p, "listViewLines1_ItemActivate", p, EventArgs.Empty);

                    // reset the drill line, complete the sauce line short, then leave
                    drillPicked = Line(order, "DRILL").GetQtyPicked();
                    TapLine(p, "DRILL");
                    // The drill line is reset, and then the sauce line is completed short.
                    Menu(p, MenuAction.ResetLinePickings, ui);
                    TapLine(p, "SAUCE");
                    Menu(p, MenuAction.CompleteLine, ui);
                    p.Close();
                });
                f.Execute("Pick", order);
                // Three messages in all, the first being the over-pick refusal.
                Assert.Equal(3, ui.Messages.Count);
                Assert.Equal(new OverPickedException().Message, ui.Messages[0]);
            }
            Assert.Equal(2, picked);
            Assert.StartsWith("DRILL", drillItem);
            Assert.StartsWith("SAUCE", sauceItem);
            Assert.False(sauceSerial);
            Assert.True(sauceBatch);
            Assert.Equal(1, inventoryRows);
            Assert.Equal(1, drillPicked);
            // After the reset the drill line has nothing picked, down from 1.
            Assert.Equal(0, Line(order, "DRILL").GetQtyPicked());
            Assert.True(Line(order, "SAUCE").IsCompleted());
        }
    }
}
