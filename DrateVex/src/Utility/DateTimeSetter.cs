/*
 * Copies each component of a DateTime into a native SYSTEMTIME and passes it by reference to
 * SetLocalTime. The value is treated as local time whatever its Kind.
 */
using System;
using System.Runtime.InteropServices;

namespace Utility
{
    /// <summary>
    /// Sets the device's clock, as local time, through coredll's SetLocalTime.
    /// </summary>
    static class DateTimeSetter
    {
        /// <summary>
        /// Sequential layout keeps the eight 16-bit fields in the order the native structure
        /// expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
        }

        [DllImport("coredll.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        internal static void SetDateTime(DateTime date)
        {
            // DayOfWeek counts from Sunday as 0, the same numbering SYSTEMTIME uses.
            var time = new SYSTEMTIME
            {
                wYear = (ushort)date.Year,
                wMonth = (ushort)date.Month,
                wDayOfWeek = (ushort)date.DayOfWeek,
                wDay = (ushort)date.Day,
                wHour = (ushort)date.Hour,
                wMinute = (ushort)date.Minute,
                wSecond = (ushort)date.Second,
                wMilliseconds = (ushort)date.Millisecond
            };
            SetLocalTime(ref time);
        }
    }
}
