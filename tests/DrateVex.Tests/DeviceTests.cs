using System;
using System.IO;
using System.Windows.Forms;
using DrateVex.Common;
using DrateVex.Config;
using DrateVex.Device;
using Xunit;

namespace DrateVex.Tests
{
    public class DeviceTests
    {
        const string ScanFile = "/tmp/drateVex-scan.txt";

        public DeviceTests()
        {
            TestEnvironment.Device();
            ProgramSettings.Instance.BarcodeTranslation = 0;
        }

        [Fact]
        public void LoadingPicksThePluginOfEachContract()
        {
            Assert.True(DeviceInfo.SerialNumber.Length >= 16);
            Assert.Equal(@"\FlashDisk", DeviceInfo.DataPath);
            Assert.Equal(AcLineStatus.Online, PowerInfo.LineStatus);
            Assert.Equal(KeypadInput.Qwerty, Keypad.Input);
            Assert.True(BarcodeScanner.IsScanKey(Keys.F20));
            Assert.False(BarcodeScanner.IsScanKey(Keys.F1));

            var handheld = Path.Combine(TestEnvironment.PluginFolder, "Handheld.dev.dll");
            File.Move(handheld, handheld + ".off");
            try
            {
                var e = Assert.Throws<Exception>(() => DeviceInfo.Initialise());
                Assert.Equal("Unable to initialise device dll.", e.Message);
            }
            finally
            {
                File.Move(handheld + ".off", handheld);
                DeviceInfo.Initialise();
            }
        }

        [Fact]
        public void BarcodeTestShowsTheScannedCodeOnlyForScanKeys()
        {
            string afterF1 = null;
            using (var ui = new Ui())
            using (var f = new FormBarcode())
            {
                ui.On<FormBarcode>(form =>
                {
                    Ui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F1));
                    File.AppendAllText(ScanFile, "1\u001D23\0\tj\n");
                    Ui.WaitFor(() => false, 1500, () =>
                    {
                        afterF1 = Ui.Field<Label>(form, "lblBarcode").Text;
                        Ui.Call(form, "OnKeyUp", new KeyEventArgs(Keys.F1));
                        Ui.Call(form, "OnKeyDown", new KeyEventArgs(Keys.F20));
                        Ui.WaitFor(() => Ui.Field<Label>(form, "lblBarcode").Text == "123", 15000, () =>
                        {
                            Ui.Call(form, "OnKeyUp", new KeyEventArgs(Keys.F20));
                            form.Close();
                        });
                    });
                });
                f.ShowDialog();

                Assert.NotEqual("123", afterF1);
                Assert.Equal("123", Ui.Field<Label>(f, "lblBarcode").Text);
                Assert.Equal("3", Ui.Field<Label>(f, "lblBarcodeLen").Text);
                Assert.StartsWith("j", Ui.Field<Label>(f, "lblSymbology").Text);
            }
        }
    }
}
