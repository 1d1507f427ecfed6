// Stands in for the warehouse server: the web methods behind the app's proxy, with sessions, order
// locks, labels (written to labels.txt: there is no printer), pallets and volumes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DrateVex.Config;
using DrateVex.Model;
using ICSharpCode.SharpZipLib.Zip;
using OpenNETCF.ORM;

namespace DrateVexServer
{
    static class Service
    {
        static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        static readonly Dictionary<string, string> Locks = new Dictionary<string, string>();

        internal static void Init(string dataDir)
        {
            Master.DataDir = dataDir;
            LoadSettings();
            Master.Init();
        }

        /// <summary>The result text of a call; a failure becomes "ERR: message" (as bytes for GetData).</summary>
        internal static string Call(string method, Func<string, string> a)
        {
            try
            {
                LoadSettings();
                if (method == "Login")
                    return Login();
                var user = User(a("token"));
                switch (method)
                {
                    case "GetData": return Convert.ToBase64String(GetData(a("type"), a("order")));
                    case "UpdatePickings": return UpdatePickings(a("reference"), a("order"), a("data") == null ? null : Convert.FromBase64String(a("data")));
                    case "PrintLabel": return a("kind") == "PALLET" ? PalletLabels(int.Parse(a("qty"))) : CartonLabels(a("kind"), int.Parse(a("qty")), a("order"));
                    case "SetUser": Sessions[a("token")] = a("name"); return "OK";
                    case "PutPallet": return PutPallet(user, XmlUtil.DeserializeObject<PalletStore>(a("xml")));
                    case "UpdateOrderVolumetricInfo": return Volume(XmlUtil.DeserializeObject<VolumeInfo>(a("xml")));
                    case "AcquireLock": Locks[LockKey(a("type"), a("order"), a("category"))] = user ?? ""; return "OK";
                    case "IsLocked": return Locks.TryGetValue(LockKey(a("type"), a("order"), a("category")), out var holder) ? holder : "";
                    case "ValidBarcode": return Master.Read(m => Master.FindItem(m, a("barcode")) != null ? "1" : "0");
                }
                throw new Exception("Unknown method " + method);
            }
            catch (Exception ex)
            {
                var err = "ERR: " + ex.Message;
                return method == "GetData" ? Convert.ToBase64String(Encoding.ASCII.GetBytes(err)) : err;
            }
        }

        /// <summary>The employee bound to the session (null before SetUser); an unknown token needs a login.</summary>
        static string User(string token)
        {
            if (token == null || !Sessions.TryGetValue(token, out var user))
                throw new Exception("LOGIN_REQUIRED");
            return user;
        }

        /// <summary>
        /// The settings file, with ServerDateTime before it (so the file may override it) and the
        /// new token after it; RegistrationModules is never sent: the module licence is refused.
        /// </summary>
        static string Login()
        {
            var token = Guid.NewGuid().ToString("N");
            Sessions[token] = null;
            var ini = new StringBuilder("[APPLICATION]\nServerDateTime=" + DateTime.Now.ToOADate().ToString(CultureInfo.InvariantCulture) + "\n");
            foreach (var line in File.ReadAllLines(Master.Find("settings.ini")).Where(l => !l.Trim().StartsWith("RegistrationModules")))
                ini.Append(line).Append('\n');
            return ini.Append("[CLIENT]\nToken=" + token + "\n").ToString();
        }

        /// <summary>settings.ini, read again for every call, is also the server's own ProgramSettings (the entity classes read them).</summary>
        static void LoadSettings()
        {
            ProgramSettings.Instance.LoadFromString(File.ReadAllText(Master.Find("settings.ini")));
        }

        /// <summary>A new store file built from the master database, zipped as data.dat when CompressDataTransfer is set.</summary>
        static byte[] GetData(string type, string arg)
        {
            if (!Enum.TryParse(type, out DbStores.DataStore store))
                throw new Exception("Unknown store " + type);
            var file = Path.GetTempFileName();
            try
            {
                using (var t = Master.Open(file))
                    Master.Read(m => { new StoreBuilder(m, t).Build(store, arg); return 0; });
                var data = File.ReadAllBytes(file);
                if (!ProgramSettings.Instance.CompressDataTransfer)
                    return data;
                var zipped = new MemoryStream();
                using (var zip = new ZipOutputStream(zipped) { UseZip64 = UseZip64.Off })
                {
                    zip.PutNextEntry(new ZipEntry("data.dat"));
                    zip.Write(data, 0, data.Length);
                }
                return zipped.ToArray();
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Keeps the upload in uploads/, applies it in one step and releases the order's locks.</summary>
        static string UpdatePickings(string reference, string order, byte[] data)
        {
            var dir = Path.Combine(Master.DataDir, "uploads");
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, $"{Directory.GetFiles(dir).Length + 1:D4}-{reference}{PickStoreFactory.StripSpecialCharacters(order ?? "")}.db");
            File.WriteAllBytes(file, data ?? new byte[0]);
            using (var picks = new ModelDataStore(file))
                Master.Change(m => { Pickings.Apply(m, picks, reference, order); return 0; });
            foreach (var key in Locks.Keys.Where(k => k.Split('\n')[1] == order).ToList())
                Locks.Remove(key);
            return "OK";
        }

        static string LockKey(string type, string order, string category)
        {
            return type + "\n" + order + "\n" + category;
        }

        /// <summary>qty new cartons of the delivery "ORDER (DeliveryNo)", SSCC = 0 + prefix (8) + ID (8) + check digit.</summary>
        static string CartonLabels(string kind, int qty, string order)
        {
            if (kind != "CARTON")
                throw new Exception("Unknown label type " + kind);
            var prefix = (ProgramSettings.Instance.SSCC_Prefix % 100000000).ToString("D8");
            var cartons = Master.Change(m =>
            {
                var delivery = m.Select<SalesDeliveryHeader>(false).Where(h => h.GetOrderNumber() == order).Select(h => Tuple.Create(h.OrderNumber, h.DeliveryNo))
                    .Concat(m.Select<ScanPackHeader>(false).Where(h => h.GetOrderNumber() == order).Select(h => Tuple.Create(h.OrderNumber, h.DeliveryNo)))
                    .FirstOrDefault() ?? throw new Exception("Unknown order " + order);
                var next = m.Select<Carton>(false).Select(c => c.ID).DefaultIfEmpty().Max() + 1;
                var list = Enumerable.Range(next, qty).Select(id => new Carton { ID = id, OrderNo = delivery.Item1, DeliveryNo = delivery.Item2, SSCC = Sscc("0" + prefix + id.ToString("D8")) }).ToArray();
                foreach (var c in list)
                {
                    c.Barcode = "00" + c.SSCC;
                    m.Insert(c);
                }
                return list;
            });
            Print(cartons.Select(c => "CARTON " + c.Barcode + " " + order));
            return XmlUtil.SerializeObject(cartons);
        }

        /// <summary>The 17 digits with their GS1 check digit.</summary>
        static string Sscc(string digits)
        {
            var sum = digits.Reverse().Select((d, i) => (d - '0') * (i % 2 == 0 ? 3 : 1)).Sum();
            return digits + (10 - sum % 10) % 10;
        }

        /// <summary>qty new pallet numbers PAL000001, PAL000002... (the default PalletMatchPattern).</summary>
        static string PalletLabels(int qty)
        {
            var pallets = Master.Change(m =>
            {
                var list = Enumerable.Range(m.Count<PalletLabel>() + 1, qty).Select(n => new PalletLabel { Pallet = "PAL" + n.ToString("D6") }).ToArray();
                foreach (var p in list)
                    m.Insert(p);
                return list.Select(p => p.Pallet).ToArray();
            });
            Print(pallets.Select(p => "PALLET " + p));
            return string.Join(",", pallets);
        }

        static void Print(IEnumerable<string> labels)
        {
            File.AppendAllLines(Path.Combine(Master.DataDir, "labels.txt"), labels);
        }

        /// <summary>All stock on the pallet moves to the location (a code or Warehouse:Location); its put-away work is done.</summary>
        static string PutPallet(string user, PalletStore p)
        {
            return Master.Change(m =>
            {
                var to = p.Location.Contains(":") ? LocationMaster.Decode(p.Location)
                    : m.Select<LocationMaster>("LocationCode", p.Location, false).FirstOrDefault() ?? throw new Exception("Unknown location " + p.Location);
                foreach (var i in m.Select<Inventory>("LocationCode", p.Pallet, false))
                    Master.Move(m, i, i.InventoryQty ?? 0, to.WarehouseCode, to.LocationCode);
                m.Delete<PutAwayLine>("LocationCode", p.Pallet);
                m.Insert(new PalletMove { Pallet = p.Pallet, Location = to.Encode(), Employee = user });
                return "OK";
            });
        }

        static string Volume(VolumeInfo v)
        {
            return Master.Change(m =>
            {
                m.Insert(new OrderVolume { OrderNo = v.OrderNo, Volume = v.Volume, Weight = v.Weight });
                return "OK";
            });
        }
    }

    /// <summary>A pallet number given out by PrintLabel("PALLET").</summary>
    [Entity]
    class PalletLabel
    {
        [Field]
        public string Pallet { get; set; }
    }

    /// <summary>A PutPallet call: the pallet and where it was stored (Warehouse:Location).</summary>
    [Entity]
    class PalletMove
    {
        [Field]
        public string Pallet { get; set; }
        [Field]
        public string Location { get; set; }
        [Field]
        public string Employee { get; set; }
    }

    /// <summary>An UpdateOrderVolumetricInfo call, as sent.</summary>
    [Entity]
    class OrderVolume
    {
        [Field]
        public string OrderNo { get; set; }
        [Field]
        public string Volume { get; set; }
        [Field]
        public string Weight { get; set; }
    }
}
