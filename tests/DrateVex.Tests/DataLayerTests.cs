/*
 * Tests for the client's data layer, run against real store files in ProgramInfo.BaseDirectory.
 * They cover the DbStores query, update and delete overloads and FillReferences, closing and
 * deleting a store file, PickStoreFactory file names, LocationHelper lookups and its cache, and
 * the order in which ItemMaster.Find looks up a code. xUnit builds a new instance for each test,
 * so the constructor's device setup and settings string apply before every test. Most tests delete
 * their store first, so rows left from an earlier run don't change the counts.
 */
using System;
using System.IO;
using System.Linq;
using DrateVex.Config;
using DrateVex.Model;
using OpenNETCF.ORM;
using Xunit;

namespace DrateVex.Tests
{
    public class DataLayerTests
    {
        public DataLayerTests()
        {
            TestEnvironment.Device();
            // Receiving_Location is set to <ORDER>. The location test later expects " <order> " to
            // count as an order location, so that check ignores case and surrounding spaces.
            ProgramSettings.Instance.LoadFromString("[RECEIVING]\nReceiving_Location=<ORDER>");
        }

        [Fact]
        public void StoreKeepsRowsThroughTheOverloadsTheCodeUses()
        {
            const DbStores.DataStore ds = DbStores.DataStore.ReceiveDbStore;
            // Deleting the store before indexing it makes the indexer hand back an empty store.
            DbStores.Stores.Delete(ds);
            var s = DbStores.Stores[ds];

            s.Insert(new PurchaseHeader { OrderNumber = "PO1", OrderStatus = "Open", RequiredDate = new DateTime(2026, 12, 24) });
            s.Insert(new PurchaseHeader { OrderNumber = "PO2", OrderStatus = "Open" });
            foreach (var n in new[] { 1, 2 })
                s.Insert(new PurchaseLines { OrderNumber = "PO1", LineNumber = n, LineStatus = "Open", CodeType = "Item", LineCode = "W" + n, OrderQty = n * 5 });
            s.Insert(new PurchaseLines { OrderNumber = "PO2", LineNumber = 1, LineStatus = "Open", CodeType = "Item", LineCode = "W3" });

            // Passing true fills references, so po1.PurchaseLines comes back with its two lines.
            // The false overload on the next lines leaves the list null.
            var po1 = s.Select<PurchaseHeader>("OrderNumber", "PO1", true).Single();
            Assert.Equal(new DateTime(2026, 12, 24), po1.RequiredDate);
            Assert.Equal(new[] { "W1", "W2" }, po1.PurchaseLines.Select(l => l.LineCode));
            Assert.Null(s.Select<PurchaseHeader>(false).First().PurchaseLines);
            Assert.Equal(2, s.Select<PurchaseLines>(new FilterCondition("OrderNumber", "PO1", FilterCondition.FilterOperator.Equals)).Count());
            // This is the array overload. LineNumber 2 of PO1 was inserted with OrderQty 2 * 5 =
            // 10.
            Assert.Equal(10, s.Select<PurchaseLines>(new[] {
                new FilterCondition("OrderNumber", "PO1", FilterCondition.FilterOperator.Equals),
                new FilterCondition("LineNumber", 2, FilterCondition.FilterOperator.Equals) }, false).Single().OrderQty);

            // identity keys, update and delete by key, by field and by row
            var a = new ReceivalPickLines { OrderNumber = "PO1", ItemCode = "W1", Qty = 1 };
            var b = new ReceivalPickLines { OrderNumber = "PO1", ItemCode = "W2", Qty = 2 };
            s.Insert(a);
            s.Insert(b);
            // Each insert gives the row the next identity value, so b follows a by exactly one.
            Assert.Equal(a.Id + 1, b.Id);
            b.Qty = 7;
            s.Update(b);
            Assert.Equal(7, s.Select<ReceivalPickLines>("Id", b.Id).Single().Qty);
            s.Delete(a);
            Assert.Equal(new[] { b.Id }, s.Select<ReceivalPickLines>().Select(p => p.Id));
            // Delete<T>(value) removes by primary key, so PO2 is found by its OrderNumber. Its
            // lines need the separate field delete on the next line.
            s.Delete<PurchaseHeader>("PO2");
            s.Delete<PurchaseLines>("OrderNumber", "PO2");
            Assert.Equal(1, s.Count<PurchaseHeader>());
            // Fetch takes (count, offset). After PO2 is gone, PO1's lines W1 and W2 remain, and
            // one row after skipping one is W2.
            Assert.Equal("W2", s.Fetch<PurchaseLines>(1, 1).Single().LineCode);
            s.Delete<PurchaseLines>();
            Assert.Empty(s.Select<PurchaseLines>());

            // a header read back fills its lines through FillReferences
            var h = s.Select<PurchaseHeader>().Single();
            s.Insert(new PurchaseLines { OrderNumber = "PO1", LineNumber = 3, LineStatus = "Open", CodeType = "Item", LineCode = "W4" });
            s.FillReferences(h);
            Assert.Equal("W4", h.PurchaseLines.Single().LineCode);
        }

        [Fact]
        public void DeleteAndReleaseFreeTheStoreFile()
        {
            const DbStores.DataStore ds = DbStores.DataStore.JobDbStore;
            var file = DbStores.Stores.GetStoreFileName(ds);
            // The store file is named after the enum value, with a backslash path under
            // BaseDirectory.
            Assert.Equal(ProgramInfo.BaseDirectory + @"\JobDbStore.db", file);
            DbStores.Stores[ds].Insert(new ResourceMaster { ResourceName = "Anna" });

            // Release closes the store, so the file can be copied. Delete then removes it, and
            // indexing the store again gives an empty one.
            DbStores.Stores.Release(ds);
            File.Copy(file, file + ".copy", true);   // the file is closed and whole
            DbStores.Stores.Delete(ds);
            Assert.False(File.Exists(file));
            Assert.Empty(DbStores.Stores[ds].Select<ResourceMaster>());
            File.Delete(file + ".copy");
        }

        [Fact]
        public void PickStoreFileNameReplacesSpecialCharacters()
        {
            // Each of \, $ and / in the order number becomes "-" in the file name, so SO\1$2/3
            // gives DispatchPickStoreSO-1-2-3.db.
            var ps = PickStoreFactory.Create(DbStores.PickStore.DispatchPickStore, @"SO\1$2/3", new[] { typeof(DispatchPickLines) });
            Assert.Equal(ProgramInfo.BaseDirectory + @"\DispatchPickStoreSO-1-2-3.db", ps.Filename);
            ps.Store.Insert(new DispatchPickLines { OrderNumber = @"SO\1$2/3", ItemCode = "W1", Qty = 1 });
            Assert.True(File.Exists(ps.Filename));
            ps.Delete();
            Assert.False(File.Exists(ps.Filename));
        }

        [Fact]
        public void LocationHelperFindsDecodesAndCachesLocations()
        {
            const DbStores.DataStore ds = DbStores.DataStore.GeneralDbStore;
            DbStores.Stores.Delete(ds);
            var s = DbStores.Stores[ds];
            s.Insert(new LocationMaster { WarehouseCode = "MAIN", LocationCode = "A-01" });
            s.Insert(new LocationMaster { WarehouseCode = "EAST", LocationCode = "A-01" });
            s.Insert(new LocationMaster { WarehouseCode = "MAIN", LocationCode = "B-01" });
            LocationHelper.ResetLocationCache();

            // Two rows share location code A-01. The warehouse prefix picks the EAST row, an
            // unknown warehouse gives null, and a bare code is found when only one row has it.
            Assert.Equal("EAST", LocationHelper.Decode("EAST:A-01").WarehouseCode);
            Assert.Null(LocationHelper.Decode("WEST:A-01"));
            Assert.Equal("B-01", LocationHelper.Decode("B-01").LocationCode);
            Assert.Null(LocationHelper.FindByBarcode("Z-99"));
            Assert.True(LocationHelper.IsOrderLocation(" <order> "));
            // LocationMaster.Decode, unlike LocationHelper.Decode, throws on a code without a
            // Warehouse: prefix.
            Assert.Throws<Exception>(() => LocationMaster.Decode("A-01"));

            // The list comes back as EAST, MAIN, MAIN, not in insertion order. It is cached: the
            // row added next stays unseen until ResetLocationCache.
            Assert.Equal(new[] { "EAST", "MAIN", "MAIN" }, LocationHelper.Locations.Select(l => l.WarehouseCode));
            s.Insert(new LocationMaster { WarehouseCode = "MAIN", LocationCode = "C-01" });
            Assert.Equal(3, LocationHelper.Locations.Count());
            LocationHelper.ResetLocationCache();
            Assert.Equal(4, LocationHelper.Locations.Count());
        }

        [Fact]
        public void ItemFindTriesBarcodeTableThenItemCodeThenItemBarcode()
        {
            const DbStores.DataStore ds = DbStores.DataStore.StockAdjustDbStore;
            DbStores.Stores.Delete(ds);
            var s = DbStores.Stores[ds];
            s.Insert(new ItemMaster { ItemCode = "A", ItemBarCode = "111" });
            s.Insert(new ItemMaster { ItemCode = "B", ItemBarCode = "A" });
            s.Insert(new ItemMaster { ItemCode = "C", ItemBarCode = "333" });
            s.Insert(new ItemBarCodes { ItemCode = "C", ItemBarCode = "111", ItemUnit = "CTN" });

            IBarcodeInfo bi;
            // "111" is item A's own barcode and also C's ItemBarCodes row. C wins, so the barcode
            // table is tried first.
            Assert.Equal("C", ItemMaster.Find(ds, "111", out bi).ItemCode);
            // "A" is item A's code and item B's barcode. A wins, so item codes come before
            // ItemMaster.ItemBarCode.
            Assert.Equal("A", ItemMaster.Find(ds, "A", out bi).ItemCode);
            // "333" appears only as C's own ItemBarCode, which is the last place tried. A code
            // found nowhere gives null.
            Assert.Equal("C", ItemMaster.Find(ds, "333", out bi).ItemCode);
            Assert.Null(ItemMaster.Find(ds, "999", out bi));
        }
    }
}
