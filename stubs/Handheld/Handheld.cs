/*
 * Stand-in for the handheld's device plugin: this machine as the device. The serial number is this
 * machine's /etc/machine-id, data lives under the device's \FlashDisk, the screen and beeper do
 * nothing, the power is on mains and the keyboard is a full one. Making it starts the scan trigger
 * (Trigger.cs).
 */
using System;
using System.IO;
using DrateVex.Device;

namespace Handheld
{
    public class HandheldDevice : IDeviceInfo, IScreen, IBeeper, IPowerInfo, IKeypad
    {
        public HandheldDevice()
        {
            Trigger.Start();
        }

        public string SerialNumber
        {
            get { return File.ReadAllText("/etc/machine-id").Trim().ToUpperInvariant(); }
        }

        public string ConfigurationPath { get { return @"\FlashDisk\System Settings"; } }

        public string DataPath { get { return @"\FlashDisk"; } }

        public string Manufacturer { get { return "Stand-in"; } }

        public string Model { get { return "Handheld"; } }

        public DeviceOs OperatingSystem { get { return DeviceOs.Linux; } }

        public Version OperatingSystemVersion { get { return Environment.OSVersion.Version; } }

        public void Set() { }

        public void UnSet() { }

        public void Beep(int frequency, int duration) { }

        public void Vibrate(int duration) { }

        public void BeepPause(int ms) { }

        public byte BatteryLifePercent { get { return 100; } }

        public AcLineStatus LineStatus { get { return AcLineStatus.Online; } }

        public BatteryStatus BatteryStatus { get { return BatteryStatus.Unknown; } }

        public KeypadInput Input { get { return KeypadInput.Qwerty; } }
    }
}
