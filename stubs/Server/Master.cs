// Stands in for the warehouse server's database: master.db in the data folder, a ModelDataStore of
// the app's own entities seeded from seed.txt, and the stock movements that uploads apply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DrateVex.Model;
using OpenNETCF.ORM;

namespace DrateVexServer
{
    static class Master
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Type[] Entities = typeof(ModelDataStore).Assembly.GetTypes();
        static readonly MethodInfo SelectMethod = typeof(DataStore<SqlEntityInfo>).GetMethod("Select", new[] { typeof(IEnumerable<FilterCondition>), typeof(bool) });

        internal static string DataDir { get; set; }
        static string Db => Path.Combine(DataDir, "master.db");

        /// <summary>Creates master.db from seed.txt (one row a line: Entity|Field=Value|...) when it is missing.</summary>
        internal static void Init()
        {
            if (File.Exists(Db))
                return;
            Change(m =>
            {
                foreach (var line in File.ReadAllLines(Find("seed.txt")).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#'))
                    m.Insert(Parse(line));
                return 0;
            });
        }

        static object Parse(string line)
        {
            var parts = line.Split('|');
            var type = Entities.FirstOrDefault(t => t.Name == parts[0]) ?? throw new Exception("seed.txt: unknown entity " + parts[0]);
            var item = Activator.CreateInstance(type, true);
            foreach (var part in parts.Skip(1))
            {
                var i = part.IndexOf('=');
                var p = type.GetProperty(part.Substring(0, i), Members) ?? throw new Exception("seed.txt: unknown field " + part);
                p.SetValue(item, Convert.ChangeType(part.Substring(i + 1), Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return item;
        }

        /// <summary>A file of the data folder, else the one shipped beside the exe.</summary>
        internal static string Find(string name)
        {
            var file = Path.Combine(DataDir, name);
            return File.Exists(file) ? file : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        internal static ModelDataStore Open(string file)
        {
            var store = new ModelDataStore(file) { ConnectionBehavior = ConnectionBehavior.Persistent };
            store.AddEntities();
            store.CreateOrUpdateStore();
            return store;
        }

        internal static T Read<T>(Func<ModelDataStore, T> f)
        {
            using (var m = Open(Db))
                return f(m);
        }

        /// <summary>Runs f on a copy of master.db that replaces it only when f succeeds.</summary>
        internal static T Change<T>(Func<ModelDataStore, T> f)
        {
            var copy = Db + ".tmp";
            if (File.Exists(Db))
                File.Copy(Db, copy, true);
            else
                File.Delete(copy);
            T result;
            using (var m = Open(copy))
                result = f(m);
            File.Copy(copy, Db, true);
            File.Delete(copy);
            return result;
        }

        /// <summary>Rows of an entity type given at run time.</summary>
        internal static IEnumerable<object> Rows(SQLiteDataStore s, Type type, params FilterCondition[] filters)
        {
            return ((IEnumerable)SelectMethod.MakeGenericMethod(type).Invoke(s, new object[] { filters, false })).Cast<object>();
        }

        /// <summary>The item with that barcode (ItemBarCodes), item code or ItemMaster.ItemBarCode, as ItemMaster.Find looks it up.</summary>
        internal static ItemMaster FindItem(SQLiteDataStore m, string barcode)
        {
            var code = m.Select<ItemBarCodes>("ItemBarCode", barcode, false).Select(b => b.ItemCode).FirstOrDefault() ?? barcode;
            return m.Select<ItemMaster>("ItemCode", code, false).FirstOrDefault() ?? m.Select<ItemMaster>("ItemBarCode", barcode, false).FirstOrDefault();
        }

        internal static ItemMaster Item(SQLiteDataStore m, string code)
        {
            var item = m.Select<ItemMaster>("ItemCode", code, false).FirstOrDefault() ?? throw new Exception("Unknown item " + code);
            item.ItemUnits = m.Select<ItemUnits>("ItemCode", code, false);
            return item;
        }

        /// <summary>The pick's quantity in the item's base unit.</summary>
        internal static double BaseQty(SQLiteDataStore m, IPick p)
        {
            return Item(m, p.ItemCode).GetBaseQty(p.ItemUnit, p.Qty);
        }

        /// <summary>An Inventory key (item, attributes, empty ones as NULL) at w:l.</summary>
        internal static Inventory At(Inventory i, string w, string l)
        {
            return new Inventory
            {
                ItemCode = i.ItemCode, WarehouseCode = w, LocationCode = l, SerialNo = N(i.SerialNo), ExpiryDate = i.ExpiryDate?.Date,
                BatchNo = N(i.BatchNo), RevisionNo = N(i.RevisionNo), ItemGrade = N(i.ItemGrade), ItemColour = N(i.ItemColour), ItemSize = N(i.ItemSize)
            };
        }

        internal static Inventory At(IPick p)
        {
            var i = PickHelper.ToInventory(p);
            return At(i, i.WarehouseCode, i.LocationCode);
        }

        static string N(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        static bool Same(Inventory a, Inventory b)
        {
            return string.Equals(a.WarehouseCode, b.WarehouseCode, StringComparison.OrdinalIgnoreCase) && a.LocationCode == b.LocationCode
                && N(a.SerialNo) == N(b.SerialNo) && a.ExpiryDate?.Date == b.ExpiryDate?.Date && N(a.BatchNo) == N(b.BatchNo)
                && N(a.RevisionNo) == N(b.RevisionNo) && N(a.ItemGrade) == N(b.ItemGrade) && N(a.ItemColour) == N(b.ItemColour) && N(a.ItemSize) == N(b.ItemSize);
        }

        /// <summary>
        /// Adds qty (base units, signed) to the stock row matching key; a missing row is made, rows
        /// at 0 or below are dropped, and the item's OnHandQty follows.
        /// </summary>
        internal static void Adjust(SQLiteDataStore m, Inventory key, double qty)
        {
            var item = Item(m, key.ItemCode);
            var rows = m.Select<Inventory>("ItemCode", key.ItemCode, false).ToList();
            var row = rows.FirstOrDefault(r => Same(r, key));
            if (row == null)
            {
                row = At(key, key.WarehouseCode, key.LocationCode);
                row.InventoryUnit = item.ItemUnit;
                row.LocationSequence = m.Select<LocationMaster>("LocationCode", key.LocationCode, false).Select(l => l.LocationSequence ?? 0).FirstOrDefault();
                rows.Add(row);
            }
            row.InventoryQty = (row.InventoryQty ?? 0) + qty;
            rows.RemoveAll(r => !(r.InventoryQty > 1e-9));
            m.Delete<Inventory>("ItemCode", key.ItemCode);
            rows.ForEach(m.Insert);
            item.OnHandQty = rows.Sum(r => r.InventoryQty);
            m.Update(item);
        }

        /// <summary>
        /// Takes qty (base units) of from's item out of the rows at from's location whose attributes
        /// match the ones from sets (an empty one matches any; the exact row first, then by expiry)
        /// and, unless w is null, adds it at w:l with each row's attributes. A shortfall at the
        /// source is still added at w:l.
        /// </summary>
        internal static void Move(SQLiteDataStore m, Inventory from, double qty, string w, string l)
        {
            var rows = m.Select<Inventory>("ItemCode", from.ItemCode, false).Where(r => Fits(r, from))
                .OrderBy(r => Same(r, from) ? 0 : 1).ThenBy(r => r.ExpiryDate ?? DateTime.MaxValue).ToList();
            foreach (var r in rows)
            {
                if (qty <= 1e-9)
                    break;
                var n = Math.Min(qty, r.InventoryQty ?? 0);
                Adjust(m, r, -n);
                if (w != null)
                    Adjust(m, At(r, w, l), n);
                qty -= n;
            }
            if (w != null && qty > 1e-9)
                Adjust(m, At(from, w, l), qty);
        }

        static bool Fits(Inventory r, Inventory key)
        {
            bool F(string a, string b) => N(b) == null || N(a) == N(b);
            return string.Equals(r.WarehouseCode, key.WarehouseCode, StringComparison.OrdinalIgnoreCase) && r.LocationCode == key.LocationCode
                && F(r.SerialNo, key.SerialNo) && (key.ExpiryDate == null || r.ExpiryDate?.Date == key.ExpiryDate?.Date) && F(r.BatchNo, key.BatchNo)
                && F(r.RevisionNo, key.RevisionNo) && F(r.ItemGrade, key.ItemGrade) && F(r.ItemColour, key.ItemColour) && F(r.ItemSize, key.ItemSize);
        }

        /// <summary>Writes rows back in place of all rows whose field has that value (for tables without a key).</summary>
        internal static void Replace<T>(SQLiteDataStore m, string field, object value, IEnumerable<T> rows)
        {
            m.Delete<T>(field, value);
            foreach (var r in rows)
                m.Insert(r);
        }
    }
}
