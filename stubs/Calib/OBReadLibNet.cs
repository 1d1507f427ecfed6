/*
 * Stand-in for the Casio laser scanner API (Calib.OBReadLibNet). The imager stand-in reports
 * present, so 002 never takes the laser path: every call does nothing and returns 0.
 */
using System;

namespace Calib.OBReadLibNet
{
    public static class Api
    {
        public static int OBRLoadConfigFile() { return 0; }
        public static int OBRSetScanningKey(int key) { return 0; }
        public static int OBRSetBuffType(int type) { return 0; }
        public static int OBRSetScanningNotification(int mode, IntPtr handle) { return 0; }
        public static int OBRSetScanningCode(int codes) { return 0; }
        public static int OBRSetCode39Option(int a, int b, int c, int d, int e, int f) { return 0; }
        public static int OBRSetCode128Option(int a, int b, int c, int d, int e) { return 0; }
        public static int OBRSetWPCOptionEx(int a, int b, int c, int d, int e, int f) { return 0; }
        public static int OBRSetUPCEOptionEx(int a, int b, int c, int d, int e, int f) { return 0; }
        public static int OBROpen(IntPtr handle, int mode) { return 0; }
        public static int OBRStartScanning(int mode) { return 0; }
        public static int OBRStopScanning() { return 0; }
        public static int OBRGetLastEventStatus(ref int status) { return 0; }
        public static int OBRGetStatus(ref int length, ref byte slot) { return 0; }
        public static int OBRGets(byte[] data, ref int symbology, ref byte eventCode) { return 0; }
        public static int OBRClearBuff() { return 0; }
        public static int OBRClose() { return 0; }
    }
}
