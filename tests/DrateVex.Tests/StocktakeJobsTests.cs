/*
 * Runs the stocktake and job-issue flows against the warehouse data on the test server, scripting
 * the screens through Ui, and then checks the counts and issued quantities the server holds. Small
 * helpers open a form's menu, choose a menu action by its tag and choose a job task by name.
 * Another helper sums the server's first-count quantities for an item at a location. The tests
 * read server totals before acting and compare differences afterwards, so data left by earlier
 * runs does not change the outcome. Two tests call the header objects directly to check how scans
 * are matched to lines, merged into picks and recorded in the history.
 */
using System.Linq;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.Jobs;
using DrateVex.Stocktake;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class StocktakeJobsTests
    {
        public StocktakeJobsTests()
        {
            TestEnvironment.Warehouse();
            ProgramSettings.Instance.BarcodeTranslation = 0;
        }

        /// <summary>
        /// The menu button is passed as sender, as a tap on it would pass it.
        /// </summary>
        static void Menu(Form f) => Ui.Call(f, "menu_Click", Ui.Field<Control>(f, "btnMenu"), System.EventArgs.Empty);

        static void Choose(FormMenuPrompt m, MenuAction action)
        {
            var lv = Ui.Field<ListView>(m, "listViewMenu1");
            // Rows are matched by the MenuAction in their Tag, not by their text; First throws
            // when the action is missing.
            lv.FocusedItem = lv.Items.Cast<ListViewItem>().First(i => (MenuAction)i.Tag == action);
            Ui.Call(m, "OnItemSelected", m, System.EventArgs.Empty);
        }

        static void Task(FormSelect f, string name)
        {
            var lv = Ui.Field<ListView>(f, "listViewLines1");
            // Each row's Tag is its JobTasks. The row is both selected and focused before
            // miSelect_Click runs.
            var row = lv.Items.Cast<ListViewItem>().First(i => ((JobTasks)i.Tag).TaskName == name);
            row.Selected = true;
            lv.FocusedItem = row;
            Ui.Call(f, "miSelect_Click", f, System.EventArgs.Empty);
        }

        /// <summary>
        /// Only count number 1 is summed, and a null CountQty adds 0, so an item with no count
        /// gives 0.
        /// </summary>
        static double Counted(string item, string location) =>
            TestEnvironment.Master<StocktakeLine>().Where(l => l.CountNo == 1 && l.ItemCode == item && l.LocationCode == location).Sum(l => l.CountQty ?? 0);

        [Fact]
        public void StocktakeRecordsTheCountsOfALocation()
        {
            // With <ORDER>, the location comes from its own screen, which the FormSelectLocation
            // handler answers with A-01-01.
            ProgramSettings.Instance.Stocktake_Location = "<ORDER>";
            ProgramSettings.Instance.Stocktake_UseAutoPickForNonserialisedItems = true;
            // Clearing the pick store of count 1 starts the flow with no picks left from an
            // earlier run.
            new StocktakeHeader { CountNo = 1 }.DeletePickStore();
            var widgets = Counted("WIDGET", "A-01-01");
            var history = 0;
            var gadgets = Counted("GADGET", "A-01-01");
            using (var ui = new Ui())
            {
                // After the sync, the scan of 1 chooses count number 1, the one cleared above and
                // summed by Counted.
                ui.On<FormSelect>(f => { Ui.Call(f, "btnSync_Click", f, System.EventArgs.Empty); Ui.Scan(f, "1"); })
                  .On<FormSelectLocation>(f => Ui.Scan(f, "A-01-01"))
                  .On<FormPickLines>(f =>
                  {
                      // Each code goes through __OnBarcode as EAN13. The unknown code only raises
                      // the not-in-database message and adds no history row.
                      foreach (var code in new[] { "NO-SUCH-ITEM", "9300000000011", "9300000000011", "19300000000018", "9300000000028" })
                          Ui.Call(f, "__OnBarcode", code, "EAN13");
                      history = Ui.Field<ListView>(f, "listViewOrderLines").Items.Count;
                      Menu(f);
                  })
                  .On<FormMenuPrompt>(m => Choose(m, MenuAction.Submit))
                  .On<FormSelect>(f => Ui.Field<Button>(f, "btnBack").PerformClick());
                using (var parent = new FormBase())
                    new StocktakeProgramFlow(parent).Execute();
                Assert.Equal(new[] { "You have scanned a barcode that is not in the database.\nPlease contact administrator!\nB/C:NO-SUCH-ITEM", "Counts submitted successfully." }, ui.Messages);
            }
            // the two scans of the widget were merged, in the history too; its carton scan is a
            // count of its own, not 1 more each, and the server counts it as 12 each
            Assert.Equal(3, history);
            // The widget difference is 1 + 1 + 12 = 14: two single scans and one carton.
            Assert.Equal(widgets + 14, Counted("WIDGET", "A-01-01"));
            Assert.Equal(gadgets + 1, Counted("GADGET", "A-01-01"));
        }

        [Fact]
        public void CountsOfTheSameStockMergeAndConsecutiveScansShareAHistoryRow()
        {
            ProgramSettings.Instance.Stocktake_Location = "<DEFAULT>";
            // A separate count, number 99, is cleared and initialised here, which keeps these
            // picks apart from count 1 used by the flow test.
            new StocktakeHeader().Download(null);
            var h = new StocktakeHeader { CountNo = 99 };
            h.DeletePickStore();
            h.Initialise();
            foreach (var code in new[] { "9300000000011", "9300000000011", "WIDGET", "9300000000028" })
            {
                // no location chosen: each count goes to the item's default issue location
                var line = h.FindLinesByBarcode(code).Single();
                // The two widget barcodes and the gadget barcode become scan picks through
                // CreatePickByBarcode, while the WIDGET line code becomes a manual pick from
                // CreatePick.
                var scan = code != "WIDGET";
                var pick = scan ? line.CreatePickByBarcode(code) : line.CreatePick();
                pick.SetScanPick(scan);
                line.IsValidPick(pick);
                line.AddPick(pick);
            }
            // All three widget picks, scanned or manual, sum into one pick of 3 at the default
            // location A-01-01. The history keeps WIDGET 2 for the two consecutive scans and
            // WIDGET 1 for the manual count.
            Assert.Equal(new[] { "WIDGET A-01-01 3", "GADGET A-01-02 1" },
                h.GetPickStore().Store.Select<StocktakePickLines>().Select(p => p.ItemCode + " " + p.Location + " " + p.Qty));
            Assert.Equal(new[] { "GADGET 1", "WIDGET 1", "WIDGET 2" }, h.GetLines().Cast<StocktakeLine>().Select(l => l.ItemCode + " " + l.CountQty));

            // resetting an item drops its counts and its history
            h.GetLines().First(l => l.GetLineCode() == "WIDGET").ResetPickings();
            Assert.Equal(new[] { "GADGET" }, h.GetPickStore().Store.Select<StocktakePickLines>().Select(p => p.ItemCode));
            Assert.Equal(new[] { "GADGET" }, h.GetLines().Select(l => l.GetLineCode()));
            // The store is cleared at the end so that count 99 starts empty on the next run.
            h.DeletePickStore();
        }

        /// <summary>
        /// All the server's lines of JOB9001, read afresh on each call so that counts before and
        /// after can be compared.
        /// </summary>
        static JobLines[] JobLines() => TestEnvironment.Master<JobLines>().Where(l => l.OrderNumber == "JOB9001").ToArray();

        [Fact]
        public void JobOrderIssuesAnItemOnANewLineAndLabour()
        {
            // With locking on, the order locked below as Ben Carter is reported as in use.
            // Splitting by category makes each scan ask for a task on FormSelect.
            ProgramSettings.Instance.Jobs_LockOrders = true;
            ProgramSettings.Instance.Jobs_SplitPickingByCategory = true;
            var job = new JobHeader { OrderNumber = "JOB9001" };
            job.DeletePickStore();
            // The current user is saved and set back after the lock, so only the lock is taken as
            // Ben Carter.
            var me = Comms.Instance.CurrentUser;
            Comms.Instance.SetEmployee("Ben Carter");
            Comms.Instance.LockOrder(job, "");
            Comms.Instance.SetEmployee(me);
            // Baselines for the checks below: the existing FINISH lines, the labour issued so far
            // and the widget stock at A-01-01.
            var finishLines = JobLines().Count(l => l.TaskName == "FINISH");
            var labour = JobLines().Single(l => l.LineCode == "LAB-STD").TotalIssuedQty;
            var stock = TestEnvironment.Stock("WIDGET", "MAIN:A-01-01");
            using (var ui = new Ui())
            {
                // the job is in use: No leaves it (asked once), Yes takes it over
                ui.On<FormSelect2>(f =>
                {
                    Ui.Call(f, "btnSync_Click", f, System.EventArgs.Empty);
                    // The second scan's Yes opens the pick screen. Once that screen has been
                    // worked through and submitted, Back ends the job list so that Execute
                    // returns.
                    Ui.Scan(f, "JOB9001");
                    Ui.Scan(f, "JOB9001");
                    Ui.Field<Button>(f, "btnBack").PerformClick();
                })
                  .No().Yes()
                  .On<FormPickLines>(f =>
                  {
                      // The widget scan gets FINISH as its task, where a new line is made and its
                      // over-pick is confirmed. LAB001 then gets ASSEMBLY and adds 1 to the labour
                      // line.
                      Ui.Scan(f, "9300000000011");
                      Ui.Scan(f, "LAB001");
                      // more than the assembly line requires and than its location holds: refused
                      // as not in stock, before the over-pick question (answered Yes if it came)
                      ui.On<FormPickItemDetails>(d =>
                      {
                          // Stock + 1 is more than the location holds, so the noStock message
                          // comes and nothing is issued from this entry.
                          Ui.Field<TextBox>(d, "tbQty").Text = (stock + 1).ToString();
                          Ui.Call(d, "btnSelect_Click", d, System.EventArgs.Empty);
                          d.Close();
                      }).Yes();
                      var lv = Ui.Field<ListView>(f, "listViewOrderLines");
                      // The ASSEMBLY widget line is focused and selected before the activate
                      // handler, which leads to the details screen scripted just above.
                      lv.FocusedItem = lv.Items.Cast<ListViewItem>().First(i => ((JobLines)i.Tag).LineCode == "WIDGET" && ((JobLines)i.Tag).TaskName == "ASSEMBLY");
                      lv.FocusedItem.Selected = true;
                      Ui.Call(f, "listViewLines1_ItemActivate", f, System.EventArgs.Empty);
                      Ui.Call(f, "btnSubmit_Click", f, System.EventArgs.Empty);
                  })
                  .On<FormSelect>(f => Task(f, "FINISH"))
                  .Yes()   // a new line requires nothing, so its pick is an over-pick, and asked
                  .On<FormSelect>(f => Task(f, "ASSEMBLY"));
                new JobsProgramFlow().Execute();
                var inUse = "This order/category is already in use by Ben Carter\nContinue?";
                var overPick = new JobHeader().GetMessage(OrderMessage.PromptToAllowOverpick);
                var noStock = "No enough inventory to complete this transaction!";
                // The messages come in order: two in-use questions, the over-pick question for the
                // new FINISH line, the refused quantity, and then the submit.
                Assert.Equal(new[] { inUse, inUse, overPick, noStock, "Order submitted successfully. Please select a new order." }, ui.Messages);
            }
            var lines = JobLines();
            // Expected results: one more FINISH line for WIDGET with 1 issued, and labour up by
            // one. Widget stock at A-01-01 drops by one, from the FINISH pick alone, because the
            // large quantity was refused.
            Assert.Equal(finishLines + 1, lines.Count(l => l.TaskName == "FINISH" && l.LineCode == "WIDGET" && l.TotalIssuedQty == 1));
            Assert.Equal(labour + 1, lines.Single(l => l.LineCode == "LAB-STD").TotalIssuedQty);
            Assert.Equal(stock - 1, TestEnvironment.Stock("WIDGET", "MAIN:A-01-01"));
        }

        [Fact]
        public void AJobScanIsLookedUpAsAnItemThenADescriptorThenLabour()
        {
            // JOB9001 is downloaded, and its header is then found among the loaded orders.
            new JobHeader().Download("JOB9001");
            var h = new JobHeader().LoadOrders<JobHeader>().Single(o => o.OrderNumber == "JOB9001");
            h.DeletePickStore();
            // the job pick store is shared: another job's pick is no line of this one
            h.GetPickStore().Store.Insert(new JobPickLines { Id = Counter.GenerateId(), OrderNumber = "JOB9002", HeaderId = 42, ItemCode = "GADGET",
                ItemType = "Item Code", TaskName = "ASSEMBLY", ItemUnit = "EA", Qty = 1, PickDate = System.DateTime.Now });
            // Initialise builds the lines from the shared store, and the JOB9002 row with HeaderId
            // 42 must not appear among them.
            h.Initialise();
            Assert.DoesNotContain(h.GetLines(), l => ((JobLines)l).OrderNumber == "JOB9002");
            using (var ui = new Ui())
            {
                string Find(string code)
                {
                    // A lookup may ask for the task, so the ASSEMBLY answer is set up before each
                    // call. Single fails when a code matches no line or several.
                    ui.On<FormSelect>(f => Task(f, "ASSEMBLY"));
                    var l = h.FindLinesByBarcode(code).Cast<JobLines>().Single();
                    return l.CodeType + " " + l.LineCode + " " + l.LineStatus;
                }
                // the widget's barcode is also PAINT's; LAB-STD is a labour code and GLUE's barcode
                Assert.Equal("Item Code WIDGET Open", Find("9300000000011"));
                // Item codes are tried first, then descriptors, then labour. So LAB-STD as a
                // barcode matches GLUE's descriptor, and only LAB001 reaches LAB-STD as labour.
                // Descriptor matches come back as NEW lines.
                Assert.Equal("Descriptor Code GLUE NEW", Find("LAB-STD"));
                Assert.Equal("Labour Code LAB-STD Open", Find("LAB001"));
                Assert.Equal("Descriptor Code PAINT NEW", Find("PAINT"));
                // An unknown code gives an empty result.
                Assert.Empty(h.FindLinesByBarcode("NO-SUCH"));
                // the first new line of a job without lines is numbered 10
                h.JobHeaderLines = new JobLines[0];
                ui.On<FormSelect>(f => Task(f, "ASSEMBLY"));
                Assert.Equal(10, h.FindLinesByBarcode("PAINT").Cast<JobLines>().Single().LineNumber);
                // None of the lookups showed a message.
                Assert.Empty(ui.Messages);
            }
        }
    }
}
