/*
 * Static front for a barcode scanner plugin that is loaded once by Initialise. While no plugin is
 * loaded, each call does nothing and IsScanKey returns false, so Initialise has to run before
 * scanning works.
 */
using System.Windows.Forms;
using DrateVex.Common;

namespace DrateVex.Device
{
    class BarcodeScanner
    {
        private static IBarcodeScanner _scanner;
        public static void Initialise()
        {
            _scanner = PluginHelper.Load<IBarcodeScanner>();
        }

        internal static bool IsScanKey(Keys key)
        {
            if (_scanner != null)
            {
                return _scanner.IsScanKey(key);
            }
            return false;
        }

        internal static void ShutDown()
        {
            if (_scanner != null)
                _scanner.ShutDown();
        }

        internal static void Scan(OnBarcodeScannedEvent notifier)
        {
            if (_scanner != null)
                _scanner.Scan(notifier);
        }


        internal static void CancelScan()
        {
            if (_scanner != null)
                _scanner.CancelScan();
        }
    }
}
