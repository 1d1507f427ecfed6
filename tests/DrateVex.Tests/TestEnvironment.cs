using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DrateVex.Config;
using DrateVex.Device;

namespace DrateVex.Tests
{
    /// <summary>
    /// What the jobs run against: the built device plug-ins in the device folder, and the server
    /// stand-in started on a free loopback port with its own data folder.
    /// </summary>
    static class TestEnvironment
    {
        internal const string PluginFolder = "/FlashDisk/DrateVex/_dll";
        internal static readonly string Repo = FindRepo();
        static Process _server;
        internal static string ServerUrl { get; private set; }
        internal static string ServerData { get; private set; }
        internal static string ServerExe => Path.Combine(Built("stubs/Server"), "DrateVexServer.exe");

        static string FindRepo()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "DrateVex.sln")))
                d = d.Parent;
            return d.FullName;
        }

        static string Built(string project) =>
            Path.Combine(Repo, project, "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");

        /// <summary>
        /// Puts the plug-ins where PluginHelper looks and loads the device, as the start does.
        /// </summary>
        internal static void Device()
        {
            if (Directory.Exists(PluginFolder) && DeviceInfoLoaded())
                return;
            Directory.CreateDirectory(PluginFolder);
            Directory.CreateDirectory("/temp");
            foreach (var dir in new[] { Built("stubs/Handheld"), Built("BarcodeScanner") })
                foreach (var f in Directory.GetFiles(dir).Where(f => f.EndsWith(".dev.dll") || f.EndsWith("Calib.dll") || f.EndsWith(".so")))
                    File.Copy(f, Path.Combine(PluginFolder, Path.GetFileName(f)), true);
            DeviceLoader.Initialise();
            Directory.CreateDirectory(ProgramInfo.BaseDirectory);
        }

        static bool DeviceInfoLoaded()
        {
            try { return DeviceInfo.DataPath != null; } catch (NullReferenceException) { return false; }
        }

        /// <summary>
        /// Reads the server's master data, as the warehouse would see it.
        /// </summary>
        internal static T[] Master<T>() where T : class
        {
            using (var db = new Model.ModelDataStore(Path.Combine(ServerData, "master.db")))
            {
                db.AddEntities();
                return db.Select<T>().ToArray();
            }
        }

        internal static double Stock(string item, string location) =>
            Master<Model.Inventory>().Where(i => i.ItemCode == item && i.WarehouseCode.ToUpper() + ":" + i.LocationCode == location)
                .Sum(i => i.InventoryQty ?? 0);

        /// <summary>
        /// Starts the server stand-in once and points the app's URL setting at it.
        /// </summary>
        internal static void Server()
        {
            Device();
            if (_server != null && !_server.HasExited)
                return;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            ServerUrl = "http://127.0.0.1:" + port + "/";
            ServerData = Path.Combine(Path.GetTempPath(), "dratevex-server-" + port);
            Directory.CreateDirectory(ServerData);
            _server = Process.Start(new ProcessStartInfo("mono",
                "\"" + ServerExe + "\" " + ServerUrl + " \"" + ServerData + "\" " + Process.GetCurrentProcess().Id)
            { UseShellExecute = false, RedirectStandardOutput = true });
            if (!(_server.StandardOutput.ReadLine() ?? "").StartsWith("listening"))
                throw new Exception("server stand-in did not start");
            DataComms.DataComms.Instance.Url = ServerUrl;
        }

        /// <summary>
        /// The server, with the general store (users, locations) downloaded from it as a login
        /// would, and the location cache read again from it.
        /// </summary>
        internal static void Warehouse()
        {
            Server();
            DataComms.DataComms.Instance.GetData(Model.DbStores.DataStore.GeneralDbStore);
            Model.LocationHelper.ResetLocationCache();
        }
    }
}
