/*
 * Initialises the device helpers in a fixed order: screen, device info, keypad, beeper, power
 * info, then barcode scanner.
 */
using System.Windows.Forms; //Cursor

namespace DrateVex.Device
{
    class DeviceLoader
    {
        internal static void Initialise()
        {
            //初始化设备
            DrateVex.Device.Screen.Initialise();
            DrateVex.Device.DeviceInfo.Initialise();
            DrateVex.Device.Keypad.Initialise();
            DrateVex.Device.Beeper.Initialise();
            DrateVex.Device.PowerInfo.Initialise();
            DrateVex.Device.BarcodeScanner.Initialise();
        }
    }
}
