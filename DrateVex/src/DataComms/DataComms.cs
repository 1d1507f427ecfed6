/*
 * Wraps the generated web service client for one shared instance: it signs the device in,
 * downloads data into local files and sends pickings, pallets, volume data, label requests, order
 * locks and barcode checks. Each call after Login passes the token held in ProgramSettings.
 * Replies that start with "ERR:" go through CheckResult. On a login-required reply it signs in
 * again, re-sends the current user and tells the caller's loop to retry; any other error becomes
 * an exception. The service URL is read from the program's registry key when the instance is
 * built, and it is written back whenever Url is set.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DrateVex.Config;
using DrateVex.Device;
using Microsoft.Win32;
// ReSharper disable InvalidXmlDocComment

namespace DrateVex.DataComms
{
    public class DataComms
    {
        #region Const
        private const string Serialno = "SERIALNO";
        private const string Appname = "APPNAME";
        private const string Version = "VERSION";
        private const string HwModel = "HWMODEL";
        private const string HwManufacturer = "HWMANUFACTURER";
        private const string Os = "OS";
        private const string Osv = "OSV";
        private const string Authentication = "AUTH";
        /// <summary>
        /// The one reply that CheckResult answers with a new login and a retry instead of an
        /// exception.
        /// </summary>
        private const string ErrLoginException = "ERR: LOGIN_REQUIRED";
        #endregion
        #region Statics
        private static DataComms _instance;
        #endregion
        #region Properties
        /// <summary>
        /// Set only after SetEmployee gets a non-error reply, and null until then. After a
        /// re-login, CheckResult sends it again so the new session has the same user.
        /// </summary>
        public string CurrentUser
        {
            get; private set;
        } = null;

        /// <summary>
        /// Every read sets the timeout to 600000 ms, which is ten minutes, before handing out the
        /// shared client.
        /// </summary>
        internal localhost.DrateVex WebService
        {
            get
            {
                _webService.Timeout = 600000;
                return _webService;
            }
        }
        internal string Url
        {
            get
            {
                return WebService.Url;
            }
            // Also stored as the registry value "URL", which the constructor reads on the next
            // start.
            set
            {
                WebService.Url = value;
                var reg = _pInfo.GetKey();
                reg.SetValue("URL", WebService.Url);
                reg.Close();
            }
        }

        #endregion

        #region Members

        private readonly localhost.DrateVex _webService = new localhost.DrateVex();
        private readonly ProgramInfo _pInfo = new ProgramInfo();
        #endregion

        #region Ctor
        /// <summary>
        /// private constructor
        /// </summary>
        private DataComms()
        {
            var reg = _pInfo.GetKey();
            // If the registry has no "URL" value, the built-in default address is used.
            WebService.Url = (string)reg.GetValue("URL", "http://PPP_Peer:5171/");
            reg.Close();
        }

        #endregion

        #region Singleton Implementation
        public static DataComms Instance
        {
            get
            {
                // Created on first use; nothing locks this check-and-assign.
                return _instance ?? (_instance = new DataComms());
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Concatenates a fixed prefix, the serial right-aligned in 20 characters, the app name
        /// left-aligned in 19 characters and param2. For example, serial "A1" becomes 18 spaces
        /// followed by "A1". Longer values are not cut. The ASCII bytes of this string are hashed
        /// with MD5, and the 16-byte digest is returned as 24 Base64 characters. Characters outside
        /// ASCII are encoded as '?'.
        /// </summary>
        private string GetHash(string sn, string appname, string param2)
        {
            var hasher = MD5.Create();
            var shash = "<AUTH_SALT>" + sn.PadLeft(20) + appname.PadRight(19) + param2;
            var hash = hasher.ComputeHash(Encoding.ASCII.GetBytes(shash));
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Callers loop while tryAgain is true. It is cleared first, so a normal reply ends the
        /// loop. The exception text is taken from index 3 on, so a reply such as "ERR: X" gives ":
        /// X".
        /// </summary>
        private void CheckResult(ref string err, ref bool tryAgain)
        {
            tryAgain = false;
            if (err.StartsWith("ERR:"))
            {
                if (err == ErrLoginException)
                {
                    DataComms.Instance.Login();
                    // SetEmployee runs its own CheckResult loop, so this can re-enter Login if the
                    // server keeps asking for it.
                    if (CurrentUser != null) this.SetEmployee(CurrentUser);
                    tryAgain = true;
                    return;
                }
                throw new Exception(err.Substring(3));
            }
        }

        #region Actions

        /// <summary>
        /// Sends one string of "KEY=value;" pairs, for example "SERIALNO=…;APPNAME=…;…". AUTH holds
        /// GetHash over the serial, the app name and the program Guid. A reply starting with "ERR"
        /// throws; any other reply is loaded into ProgramSettings.
        /// </summary>
        public void Login()
        {
            var pInfo = new ProgramInfo();
            var name = $"{Serialno}={DeviceInfo.SerialNumber};";
            name += $"{Appname}={pInfo.Name};";
            name += $"{Version}={pInfo.Version};";
            name += $"{HwModel}={DeviceInfo.Model};";
            name += $"{HwManufacturer}={DeviceInfo.Manufacturer};";
            name += $"{Os}={DeviceInfo.OperatingSystem};";
            name += $"{Osv}={DeviceInfo.OperatingSystemVersion};";
            name += $"{Authentication}={GetHash(DeviceInfo.SerialNumber, pInfo.Name, pInfo.Guid)};";
            var result = WebService.Login(name);
            if (result.StartsWith("ERR"))
            {
                throw new Exception("Error occured:\n" + result.Substring(3));
            }
            ProgramSettings.Instance.LoadFromString(result);
            // Kept for the next start, which reads them before the login screen is made.
            System.IO.File.WriteAllText(pInfo.IniFile, ProgramSettings.Instance.SaveToString());
            // ServerDateTime is an OLE Automation date, that is days since 30 Dec 1899. A value of
            // 0 or less leaves the device clock unchanged.
            if (ProgramSettings.Instance.ServerDateTime > 0)
            {
                var date = DateTime.FromOADate(ProgramSettings.Instance.ServerDateTime);
                Utility.DateTimeSetter.SetDateTime(date);
            }
        }

        /// <summary>
        /// Asks for the data named by type until CheckResult stops the retries. The reply is then
        /// written to fileName, which File.Create creates or overwrites.
        /// </summary>
        public void GetData(string type, string fileName, string order)
        {
            byte[] buffer = null;
            var tryAgain = true;
            var timer = new Common.PTimer(this, "GetData2");
            timer.Take(1);
            while (tryAgain)
            {
                buffer = WebService.GetData(ProgramSettings.Instance.Token, type, order);
                timer.Take(2);
                // The length test keeps GetString in range for replies shorter than four bytes.
                // Only a reply that starts with "ERR:" is read as text.
                if (buffer.Length >= 4 && Encoding.ASCII.GetString(buffer, 0, 4) == "ERR:")
                {
                    var err = Encoding.ASCII.GetString(buffer, 0, buffer.Length);
                    CheckResult(ref err, ref tryAgain);
                }
                else
                {
                    tryAgain = false;
                }
            }
            timer.Take(3);
            // "PK" is how a zip archive begins. Such a reply is unpacked; any other reply is
            // written out byte for byte.
            if (buffer.Length > 2 && Encoding.ASCII.GetString(buffer,0,2) == "PK") 
            {
                UnZip(buffer, System.IO.File.Create(fileName));
            }
            else
            {
                var file = System.IO.File.Create(fileName);
                file.Write(buffer, 0, buffer.Length);
                file.Close();
            }
            timer.Take(4);
        }

        /// <summary>
        /// Copies only the entry named "data.dat" into fileStream through a 4096-byte buffer and
        /// skips every other entry. If no entry has that name, the file created by the caller stays
        /// empty.
        /// </summary>
        private void UnZip(byte[] data, System.IO.FileStream fileStream )
        {
            var buf = new byte[4096];
            // The file is closed on every path, also when no entry is data.dat or the copy fails.
            using (fileStream)
            {
                var zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(new System.IO.MemoryStream(data, false));
                foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zf)
                {
                    if (entry.Name != "data.dat") continue;
                    var zipStream = zf.GetInputStream(entry);
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, fileStream, buf);
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// The store is released before GetData overwrites the file that GetStoreFileName names for
        /// it. The store's enum name is the type sent to the server.
        /// </summary>
        public void GetData(Model.DbStores.DataStore store, string arg = null)
        {
            const string functionName = "GetData";
            var timer = new Common.PTimer(this, functionName);
            Model.DbStores.Stores.Release(store);
            timer.Take(1);
            GetData(store.ToString(), Model.DbStores.Stores.GetStoreFileName(store), arg);
            timer.Take(2);
        }



        internal void SendPickings(Model.IPickStore store, string reference, string order, string arg1, string arg2)
        {
            var tryAgain = true;
            var fileName = "";
            while (tryAgain)
            {
                // Inside the loop, so each retry reads the store's current file again after
                // releasing it.
                fileName = store.Filename;
                store.Release();
                // The whole file goes as one byte array in a single UpdatePickings call.
                var buff = GetBytesFromFile(fileName);
                var err = WebService.UpdatePickings(ProgramSettings.Instance.Token, reference, order, arg1, arg2, buff);
                CheckResult(ref err, ref tryAgain);
            }
        }

        internal void CreateLabels(string order, int qty)
        {
            var tryAgain = true;
            var data = "";
            while (tryAgain)
            {
                data = WebService.PrintLabel(ProgramSettings.Instance.Token, "CARTON", qty, order, 0);
                CheckResult(ref data, ref tryAgain);
            }
            // The non-error reply is XML for an array of Carton. Each carton is inserted into the
            // dispatch store.
            var cartons = XmlUtil.DeserializeObject<Model.Carton[]>(data);
            foreach (var carton in cartons)
            {
                Model.DbStores.Stores[Model.DbStores.DataStore.DispatchDbStore].Insert(carton);
            }
        }

        public void SetEmployee(string name)
        {
            var tryAgain = true;
            while (tryAgain)
            {
                var err = WebService.SetUser(ProgramSettings.Instance.Token, name);
                CheckResult(ref err, ref tryAgain);
            }
            CurrentUser = name;
        }
        #endregion

        #region GetData

        internal void PutPallet(Model.PalletStore record)
        {
            var tryAgain = true;
            while (tryAgain)
            {
                var err = WebService.PutPallet(ProgramSettings.Instance.Token, XmlUtil.SerializeObject(record));
                CheckResult(ref err, ref tryAgain);
            }
        }

        internal void UpdateOrderVolumetricInfo(Model.VolumeInfo vi)
        {
            var tryAgain = true;
            while (tryAgain)
            {
                var err = WebService.UpdateOrderVolumetricInfo(ProgramSettings.Instance.Token, XmlUtil.SerializeObject(vi));
                CheckResult(ref err, ref tryAgain);
            }
        }

        internal void LockOrder(Model.IPickableOrder o, string category)
        {
            var tryAgain = true;
            while (tryAgain)
            {
                // The lock is keyed by the order's runtime type name, its order number and the
                // category. Any non-error reply counts as success.
                var err = WebService.AcquireLock(ProgramSettings.Instance.Token, o.GetType().ToString(), o.GetOrderNumber(), category);
                CheckResult(ref err, ref tryAgain);
            }
        }

        internal string GetOrderLockState(Model.IPickableOrder o, string category)
        {
            var tryAgain = true;
            var result = "";
            while (tryAgain)
            {
                // The raw reply text is returned to the caller without being read here.
                result = WebService.IsLocked(ProgramSettings.Instance.Token, o.GetType().ToString(), o.GetOrderNumber(), 0, category);
                CheckResult(ref result, ref tryAgain);
            }
            return result;
        }

        #endregion

        internal static byte[] GetBytesFromFile(string fullFilePath)
        {
            var fs = System.IO.File.OpenRead(fullFilePath);
            try
            {
                // The array is sized to the file length and filled by one Read call.
                // Convert.ToInt32 throws for files longer than int.MaxValue bytes.
                var bytes = new byte[fs.Length];
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
                // close file reader
                fs.Close();
                return bytes; 
            }
            finally
            {
                // close file stream
                fs.Close();
            }

        }

        internal void CreatePalletLabels(int qty)
        {
            var tryAgain = true;
            while (tryAgain)
            {
                // Pallet labels need no order, so an empty order string is sent. The reply is
                // checked only for errors.
                var err = WebService.PrintLabel(ProgramSettings.Instance.Token, "PALLET", qty, "", 0);
                CheckResult(ref err, ref tryAgain);
            }

        }
        public bool IsValidBarcode(string barcode)
        {
            var tryAgain = true;
            var result = "";
            while (tryAgain)
            {
                result = WebService.ValidBarcode(ProgramSettings.Instance.Token, barcode);
                CheckResult(ref result, ref tryAgain);
            }
            // Only the exact reply "1" means valid; any other non-error reply returns false.
            return result == "1";
        }
        #endregion
    }
}
