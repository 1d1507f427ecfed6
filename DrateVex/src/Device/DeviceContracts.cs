/*
 * The contracts a device plugin (*.dev.dll) implements, public so that plugins can reference them;
 * PluginHelper matches them by full name.
 */
using System;
using System.Windows.Forms;

namespace DrateVex.Device
{
    /// <summary>
    /// Callback handed to Scan; the plugin calls it with the barcode text and a symbology string.
    /// </summary>
    public delegate void OnBarcodeScannedEvent(string barcode, string symbology);

    public interface IBarcodeScanner
    {
        bool IsScanKey(Keys key);
        void ShutDown();
        void Scan(OnBarcodeScannedEvent notifier);
        void CancelScan();
    }

    /// <summary>
    /// The int arguments carry no unit in the contract, so callers and plugins must agree on one.
    /// </summary>
    public interface IBeeper
    {
        void Beep(int frequency, int duration);
        void Vibrate(int duration);
        void BeepPause(int ms);
    }

    public interface IDeviceInfo
    {
        string SerialNumber { get; }
        string ConfigurationPath { get; }
        string DataPath { get; }
        string Manufacturer { get; }
        string Model { get; }
        DeviceOs OperatingSystem { get; }
        Version OperatingSystemVersion { get; }
    }

    public interface IPowerInfo
    {
        /// <summary>
        /// A byte holds 0 to 255, so the type does not itself cap this at 100.
        /// </summary>
        byte BatteryLifePercent { get; }
        AcLineStatus LineStatus { get; }
        BatteryStatus BatteryStatus { get; }
    }

    public interface IScreen
    {
        void Set();
        void UnSet();
    }

    public interface IKeypad
    {
        KeypadInput Input { get; }
    }

    /// <summary>
    /// In each enum below that has Unknown, it is the first member with value 0, so a default or
    /// unset value reads as Unknown. Keypad.Input returns KeypadInput.Unknown when no plugin is
    /// loaded, so callers must handle it as a normal value.
    /// </summary>
    public enum DeviceOs { WindowsCE, Linux }

    public enum AcLineStatus { Unknown, Online }

    public enum BatteryStatus { Unknown, Charging }

    public enum KeypadInput { Unknown, ALKeypad, Qwerty }
}
