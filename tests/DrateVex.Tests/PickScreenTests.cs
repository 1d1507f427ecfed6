using System.Linq;
using System.Windows.Forms;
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
            TestEnvironment.Server();
            Comms.Instance.GetData(DbStores.DataStore.GeneralDbStore);
            LocationHelper.ResetLocationCache();
        }

        [Fact]
        public void AdjustStockFromTheMenuChangesTheServersStock()
        {
            var before = TestEnvironment.Stock("GADGET", "MAIN:B-01-02");
            string notFound = null;
            using (var ui = new Ui())
            {
                ui.On<FormSelectItem>(f =>
                {
                    Ui.Scan(f, "NO-SUCH-ITEM");
                    notFound = Ui.Field<Label>(f, "lblResult").Text;
                    Ui.Scan(f, "9300000000028");
                })
                .On<FormPickItemDetails>(f =>
                {
                    Ui.Scan(f, "B-01-02");
                    Ui.Field<TextBox>(f, "tbQty").Text = "-2";
                    Ui.Field<Control>(f, "btnSelect").Select();
                    Ui.Call(f, "btnSelect_Click", f, System.EventArgs.Empty);
                })
                .Yes();
                using (var f = new FormSelectItem())
                    f.ShowDialog();

                Assert.StartsWith("Item not found!", notFound);
                Assert.Contains("Item updated\nsuccessfully!", ui.Messages);
            }
            Assert.Equal(before - 2, TestEnvironment.Stock("GADGET", "MAIN:B-01-02"));
        }
    }
}
