/*
 * Drives the program's start, the login screen with its menus and the setup screen through real
 * WinForms forms against the local test server. A Ui object scripts what each shown form does and
 * collects the message texts. Each test builds its form or start path and sets up handlers with
 * On, and answers with Yes, in the order the screens come up. It then runs the modal loop and
 * checks the captured texts, the logged-in user, and what was written to the settings. The
 * constructor runs before every test, so each one finds the server started and the URL pointed at
 * it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Model;
using DrateVex.Registration;
using Xunit;
using Comms = DrateVex.DataComms.DataComms;

namespace DrateVex.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Server returns early while its process is still running, so only the first test pays for
        /// starting it.
        /// </summary>
        public StartTests()
        {
            TestEnvironment.Server();
        }

        [Fact]
        public void StartShowsTheActivationScreenAndCancelEndsTheProgram()
        {
            string fingerprint = null;
            string[] messages = null;
            // the splash and its start handler, as Program.Main joins them; on a thread of its own,
            // so a program that does not end fails the test instead of hanging it
            var start = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler),
                typeof(FormLogin).Assembly.GetType("DrateVex.Program").GetMethod("StartApplication", BindingFlags.Static | BindingFlags.NonPublic));
            var program = new System.Threading.Thread(() =>
            {
                using (var ui = new Ui())
                {
                    // The serial 12345678 is refused, which gives the one expected message. Cancel
                    // then ends the program, and that lets Application.Run return and the thread
                    // finish.
                    ui.On<Utility.frmRegistration>(r =>
                    {
                        // The fingerprint is read before any button is pressed; the check below
                        // needs it to start with the first four characters of the device serial
                        // and a dash.
                        fingerprint = Ui.Field<Label>(r, "lblFingerprint").Text;
                        Ui.Field<TextBox>(r, "textSerial").Text = "12345678";
                        Ui.Call(r, "miRegister_Click", r, EventArgs.Empty);
                        Ui.Call(r, "miCancel_Click", r, EventArgs.Empty);
                    });
                    var splash = new FormSplash();
                    splash.OnStartApplication += start;
                    Application.Run(splash);
                    // The messages are copied inside the thread while the Ui is still alive, so
                    // the asserts after Join read a plain array.
                    messages = ui.Messages.ToArray();
                }
            }) { IsBackground = true };
            // WinForms needs a single-threaded apartment for its forms and message loop.
            program.SetApartmentState(System.Threading.ApartmentState.STA);
            program.Start();
            // Join gives false after 60 seconds. The thread is a background one, so a hung program
            // does not keep the test process alive.
            Assert.True(program.Join(60000), "the program did not end");
            Assert.Equal(new[] { "Invalid key entered!" }, messages);
            Assert.StartsWith(DrateVex.Device.DeviceInfo.SerialNumber.Substring(0, 4) + "-", fingerprint);
            // A refused key leaves no registration file on the device disk.
            Assert.False(System.IO.File.Exists("/FlashDisk/DrateVex/reg.info"));
        }

        /// <summary>
        /// The login screen behind the activation check: made without its constructor, then its
        /// own InitializeComponent and Populate.
        /// </summary>
        static FormLogin LoginScreen()
        {
            // GetUninitializedObject makes the form without running any FormLogin constructor. The
            // FormBase constructor is therefore invoked on it by reflection next, so the base
            // setup happens before InitializeComponent, as in a normal construction.
            var f = (FormLogin)FormatterServices.GetUninitializedObject(typeof(FormLogin));
            typeof(FormBase).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(f, null);
            Ui.Call(f, "InitializeComponent");
            // The steps below set by hand what the screen needs: barcode input follows the
            // employee-id setting, rows open on one click, and Populate fills the user list.
            f.BarcodeEnabled = ProgramSettings.Instance.AllowScanningEmployeeId;
            Ui.Field<ListView>(f, "listView1").Activation = ItemActivation.OneClick;
            Ui.Call(f, "Populate");
            return f;
        }

        static void Modules(string modules)
        {
            // Registering PickAndPack and ReceivePurchaseOrders is what gives the main menu its
            // Dispatch and Receive entries in the login test. HideModules is emptied so that
            // neither entry is hidden.
            ProgramSettings.Instance.RegistrationModules = modules;
            ProgramSettings.Instance.HideModules = "";
            typeof(ProgramSettings).GetField("_m", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ProgramSettings.Instance, DrateVex.Registration.Modules.None);
        }

        static string[] MenuTexts(FormMenu m) =>
            Ui.Field<ListView>(m, "listViewMenu1").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        static void Choose(FormMenu m, string text)
        {
            var lv = Ui.Field<ListView>(m, "listViewMenu1");
            // First throws when no item has that text, so a missing menu entry fails the test
            // here. The focus is set before the handler is called, as a tap would leave it.
            lv.FocusedItem = lv.Items.Cast<ListViewItem>().First(i => i.Text == text);
            Ui.Call(m, "OnItemActivated", lv, EventArgs.Empty);
        }

        [Fact]
        public void LoginScreenListsReloadsAndLogsUsersIn()
        {
            // With the general store deleted, the login list is empty until the reload button
            // fetches the users again; the listed and reloaded checks rely on this.
            DbStores.Stores.Delete(DbStores.DataStore.GeneralDbStore);
            string[] listed = null, reloaded = null, main = null, dispatch = null;
            string user = null, about = null, next = null;
            using (var ui = new Ui())
            using (var login = LoginScreen())
            {
                ui.On<FormLogin>(f =>
                {
                    listed = Ui.Field<ListView>(f, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    Ui.Call(f, "button2_Click", f, EventArgs.Empty);
                    reloaded = Ui.Field<ListView>(f, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                    // The modules are set only here, after the reload and before the first login
                    // opens the menu.
                    Modules("PickAndPack;ReceivePurchaseOrders");
                    // Badge 1002 logs Ben Carter in. The first menu handler and the About handler
                    // cover that session up to its logout.
                    Ui.Scan(f, "1002");
                    // after the logout, another user's badge
                    Ui.Scan(f, "1001");
                    Ui.Call(f, "button1_Click", f, EventArgs.Empty);
                })
                .On<FormMenu>(m =>
                {
                    user = Ui.Field<Label>(m, "label1").Text;
                    main = MenuTexts(m);
                    // Dispatch replaces the list with its submenu, so the next read holds Pick &
                    // Pack and Back, and Back restores the main entries.
                    Choose(m, "Dispatch");
                    dispatch = MenuTexts(m);
                    Choose(m, "Back");
                    Choose(m, "About");
                    Choose(m, "Logout");
                })
                .On<FormAbout>(a =>
                {
                    about = Ui.Field<Label>(a, "lblInfo").Text;
                    a.Close();
                })
                .On<FormMenu>(m =>
                {
                    next = Ui.Field<Label>(m, "label1").Text;
                    Choose(m, "Logout");
                })
                .Yes();
                // Barcode input is turned on both in the setting and on the form already built,
                // because LoginScreen read the setting before this line.
                ProgramSettings.Instance.AllowScanningEmployeeId = true;
                login.BarcodeEnabled = true;
                login.ShowDialog();
            }
            // The user is read before SetEmployee, so it shows who the second login left as
            // current.
            var current = Comms.Instance.CurrentUser;
            Comms.Instance.SetEmployee("Anna Berg");   // other tests take locks as Ben Carter
            Assert.Empty(listed);
            Assert.Contains("Ben Carter", reloaded);
            Assert.Equal("Current User: Ben Carter", user);
            Assert.Equal("Current User: Anna Berg", next);
            Assert.Equal("Anna Berg", current);
            Assert.Equal(new[] { "Dispatch", "Receive", "Logout", "Barcode Test", "About" }, main);
            Assert.Equal(new[] { "Pick & Pack", "Back" }, dispatch);
            Assert.Contains(TestEnvironment.ServerUrl, about);
            Assert.Contains("Ben Carter", about);
            // the settings the login brought are kept for the next start
            Assert.Contains("Token=" + ProgramSettings.Instance.Token + "\n", System.IO.File.ReadAllText(new ProgramInfo().IniFile).Replace("\r", ""));
        }

        [Fact]
        public void SetupSavesTheUrlThatTheNextCallUses()
        {
            var good = TestEnvironment.ServerUrl;
            try
            {
                // The loopback port 9 address is expected to fail on the next call. The good URL
                // comes second, so the loop ends with working settings.
                foreach (var url in new[] { "http://127.0.0.1:9/", good })
                    using (var ui = new Ui())
                    using (var f = new Config.FormSetup())
                    {
                        ui.On<Config.FormSetup>(s =>
                        {
                            Ui.Field<TextBox>(s, "tbUrl").Text = url;
                            Ui.Field<Button>(s, "btnOk").PerformClick();
                        });
                        f.ShowDialog();
                        // The URL is read back from the key that ProgramInfo.GetKey returns, so
                        // the check is on what the setup stored and not on the form's text.
                        Assert.Equal(url, (string)new ProgramInfo().GetKey().GetValue("URL"));
                        if (url != good)
                            Assert.ThrowsAny<Exception>(() => Comms.Instance.GetData(DbStores.DataStore.GeneralDbStore));
                    }
                // This call must succeed, which shows that the next call uses the good URL saved
                // last.
                Comms.Instance.GetData(DbStores.DataStore.GeneralDbStore);
            }
            finally
            {
                // The URL is put back even when an assert fails, so later tests do not keep the
                // unreachable address.
                Comms.Instance.Url = good;
            }
        }
    }
}
