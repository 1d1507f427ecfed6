/*
 * The plugin's public face: the IBarcodeScanner that the app's PluginHelper finds and creates. Each
 * call goes to the shared CasioBarcodeScannerImplementation.
 */
namespace BarcodeScanner
{
    using System.Windows.Forms;
    using DrateVex.Device;

    public class CasioBarcodeScanner : IBarcodeScanner
    {
        public bool IsScanKey(Keys key)
        {
            return CasioBarcodeScannerImplementation.IsScanKey(key);
        }

        public void ShutDown()
        {
            CasioBarcodeScannerImplementation.ShutDown();
        }

        public void Scan(OnBarcodeScannedEvent notifier)
        {
            CasioBarcodeScannerImplementation.Instance.Scan(notifier);
        }

        public void CancelScan()
        {
            CasioBarcodeScannerImplementation.Instance.Stop();
        }
    }
}
