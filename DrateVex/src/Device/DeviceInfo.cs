/*
 * Static wrapper that loads the platform's IDeviceInfo plugin through PluginHelper and forwards
 * device identity, paths and operating-system details from it. Initialise must run before any
 * property is read, since each property reads straight from _info, which stays null until then.
 */
using System;
using DrateVex.Common;

namespace DrateVex.Device
{
    static class DeviceInfo
    {
        private static IDeviceInfo _info;

        /// <summary>
        /// Throws when PluginHelper.Load returns null; calling it again replaces the loaded object.
        /// </summary>
        internal static void Initialise()
        {
            _info = PluginHelper.Load<IDeviceInfo>();
            if (_info == null)
                throw new Exception("Unable to initialise device dll.");
        }

        internal static string SerialNumber
        {
            get
            {
                return _info.SerialNumber;
            }
        }

        internal static string ConfigurationPath
        {
            get
            {
                return _info.ConfigurationPath;
            }
        }

        internal static string DataPath
        {
            get
            {
                return _info.DataPath;
            }
        }

        internal static string Manufacturer
        {
            get
            {
                return _info.Manufacturer;
            }
        }

        internal static string Model
        {
            get
            {
                return _info.Model;
            }
        }

        internal static DeviceOs OperatingSystem
        {
            get
            {
                return _info.OperatingSystem;
            }
        }

        internal static Version OperatingSystemVersion
        {
            get
            {
                return _info.OperatingSystemVersion;
            }
        }
    }
}
