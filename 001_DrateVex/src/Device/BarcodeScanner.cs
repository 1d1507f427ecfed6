using System.Windows.Forms;
using DrateVex.Common;

namespace DrateVex.Device
{
    /// <summary>
    /// Static wrapper around the loaded scanner plugin; every call does nothing (or returns false)
    /// until Initialise has loaded one.
    /// </summary>
    class BarcodeScanner
    {
        private static IBarcodeScanner _barcode;
        public static void Initialise()
        {
            _barcode = PluginHelper.Load<IBarcodeScanner>();
        }

        internal static bool IsScanKey(Keys e)
        {
            if (_barcode != null)
            {
                return _barcode.IsScanKey(e);
            }
            return false;
        }

        internal static void ShutDown()
        {
            if (_barcode != null)
                _barcode.ShutDown();
        }

        internal static void Scan(OnBarcodeScannedEvent notifier)
        {
            if (_barcode != null)
                _barcode.Scan(notifier);
        }


        internal static void CancelScan()
        {
            if (_barcode != null)
                _barcode.CancelScan();
        }
    }
}
