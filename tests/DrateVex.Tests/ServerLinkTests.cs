/*
 * Checks the client's server link against the test server set up by TestEnvironment.Server. It
 * covers logging in again on an expired token, error replies raised as exceptions, compressed and
 * plain store downloads, order locks held by another device, and carton creation. Each test calls
 * the DataComms singleton, then inspects the local stores or settings it changed.
 */
using System;
using System.IO;
using System.Linq;
using DrateVex.Config;
using DrateVex.Model;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class ServerLinkTests
    {
        public ServerLinkTests()
        {
            TestEnvironment.Server();
        }

        [Fact]
        public void GetDataLogsInAgainAndFillsTheLocalStore()
        {
            // An invalid token makes GetData log in again; the new token and the service version
            // come from that login.
            ProgramSettings.Instance.Token = "expired";
            // Deleting the store first means the assertions can only see freshly fetched rows.
            DbStores.Stores.Delete(DbStores.DataStore.GeneralDbStore);

            Comms.Instance.GetData(DbStores.DataStore.GeneralDbStore);

            Assert.NotEqual("expired", ProgramSettings.Instance.Token);
            Assert.Equal("2.2.3.0", ProgramSettings.Instance.ServiceVersion);
            var store = DbStores.Stores[DbStores.DataStore.GeneralDbStore];
            Assert.Contains(store.Select<ResourceMaster>(), r => r.ResourceName == "Anna Berg" && r.ResourceNumber == "1001");
            Assert.Contains(store.Select<LocationMaster>(), l => l.WarehouseCode == "MAIN" && l.LocationCode == "A-01-01");
        }

        [Fact]
        public void AnErrorAnswerRaisesItsText()
        {
            var e = Assert.Throws<Exception>(() => Comms.Instance.PutPallet(new PalletStore { Pallet = "PAL000001", Location = "NOWHERE" }));
            // The exception text starts with a colon and includes the rejected location.
            Assert.StartsWith(":", e.Message);
            Assert.Contains("NOWHERE", e.Message);
        }

        [Fact]
        public void ZippedAndRawAnswersBothReplaceTheFile()
        {
            var settings = Path.Combine(TestEnvironment.ServerData, "settings.ini");
            // The server's own settings.ini is the template for a copy in the data folder, which
            // is deleted in finally.
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(TestEnvironment.ServerExe), "settings.ini"));
            try
            {
                foreach (var zip in new[] { "True", "False" })
                {
                    File.WriteAllText(settings, text.Replace("CompressDataTransfer=False", "CompressDataTransfer=" + zip));
                    var file = DbStores.Stores.GetStoreFileName(DbStores.DataStore.StockAdjustDbStore);
                    DbStores.Stores.Delete(DbStores.DataStore.StockAdjustDbStore);
                    Comms.Instance.GetData(DbStores.DataStore.StockAdjustDbStore, "9300000000028");
                    // With either setting, the file on disk is a SQLite database, checked by its
                    // 15-byte header text.
                    Assert.Equal("SQLite format 3", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 15));
                    Assert.Equal("GADGET", DbStores.Stores[DbStores.DataStore.StockAdjustDbStore].Select<ItemMaster>().Single().ItemCode);
                }
            }
            finally
            {
                File.Delete(settings);
            }
        }

        [Fact]
        public void IsLockedNamesTheHolderAfterAnotherUsersLock()
        {
            var order = new SalesDeliveryHeader { OrderNumber = "SO-LOCK", DeliveryNo = 1 };
            Comms.Instance.SetEmployee("Anna Berg");
            // An empty string means no one holds the lock.
            Assert.Equal("", Comms.Instance.GetOrderLockState(order, null));

            // A second client logs in with its own device serial and takes the lock as another
            // user.
            var other = new localhost.DrateVex { Url = TestEnvironment.ServerUrl };
            var token = other.Login("SERIALNO=OTHERDEVICE0000001;APPNAME=DrateVex;")
                .Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("Token=")).Substring(6);
            other.SetUser(token, "Ben Carter");
            other.AcquireLock(token, order.GetType().ToString(), order.GetOrderNumber(), "");

            Assert.Equal("Ben Carter", Comms.Instance.GetOrderLockState(order, null));
            Comms.Instance.LockOrder(order, null);
            // After LockOrder, the lock state names this device's employee instead of the other
            // user.
            Assert.Equal("Anna Berg", Comms.Instance.GetOrderLockState(order, ""));
        }

        [Fact]
        public void CreateLabelsPutsTheNewCartonsInTheDispatchStore()
        {
            Comms.Instance.GetData(DbStores.DataStore.DispatchDbStore);
            var store = DbStores.Stores[DbStores.DataStore.DispatchDbStore];
            var before = store.Select<Carton>().Count();

            Comms.Instance.CreateLabels("SO5003 (103)", 2);

            // Skip assumes the new cartons come after the existing ones in the store.
            var cartons = store.Select<Carton>().Skip(before).ToArray();
            Assert.Equal(2, cartons.Length);
            Assert.All(cartons, c => Assert.Matches("^00[0-9]{18}$", c.Barcode));
            // Each barcode is 20 digits starting with 00, and parsing it gives back the carton's
            // ID.
            Assert.All(cartons, c => Assert.Equal(c.ID, Carton.Parse(c.Barcode)));
        }
    }
}
