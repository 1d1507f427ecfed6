/*
 * Checks the device layer against the test environment. The constructor sets up the device and
 * resets barcode translation to 0; xUnit makes a new instance for each test, so this runs before
 * every test. One test reads device, power, keypad and scanner values, then shows that
 * initialisation fails while the handheld plugin file is renamed. The other opens the barcode
 * screen and feeds it a scan by appending a line to a file.
 */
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
        /// <summary>
        /// The barcode test appends its scan line here and expects the barcode screen to pick it
        /// up.
        /// </summary>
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
            // With the plugin renamed, Initialise throws. The finally block renames it back and
            // initialises again, so later tests still find the device loaded.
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
        public void BarcodeTestShowsALineAppendedToTheScanFileOnce()
        {
            string shown = null;
            using (var ui = new Ui())
            using (var f = new FormBarcode())
            {
                ui.On<FormBarcode>(form =>
                {
                    var barcode = Ui.Field<Label>(form, "lblBarcode");
                    // The appended line has control characters between and after the digits, and a
                    // tab before the trailing text. The assertions below expect only the digits in
                    // the barcode label and that trailing text at the start of the symbology
                    // label.
                    File.AppendAllText(ScanFile, "1\u001D23\0\tj\n");
                    // Waits up to 15 seconds for the label to show 123, records it and clears it.
                    // It then waits 2.5 seconds on a condition that never holds before closing the
                    // form, so a second showing of the same line would refill the label.
                    Ui.WaitFor(() => barcode.Text == "123", 15000, () =>
                    {
                        shown = barcode.Text;
                        barcode.Text = "";
                        Ui.WaitFor(() => false, 2500, form.Close);
                    });
                });
                f.ShowDialog();

                Assert.Equal("123", shown);
                // The label is still empty after that wait, so the line was shown only once.
                Assert.Equal("", Ui.Field<Label>(f, "lblBarcode").Text);
                Assert.Equal("3", Ui.Field<Label>(f, "lblBarcodeLen").Text);
                Assert.StartsWith("j", Ui.Field<Label>(f, "lblSymbology").Text);
            }
        }
    }
}
