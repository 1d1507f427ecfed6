/*
 * Stand-in for the Casio imager API (Calib.IMGLibNet): the imager reports present, and a decode is
 * a line appended to the scan file named by DRATEVEX_SCAN_FILE (default /tmp/drateVex-scan.txt)
 * while the program runs: the barcode, optionally followed by a tab and a symbology code.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Calib.IMGLibNet
{
    public static class Api
    {
        private static readonly string ScanFile =
            Environment.GetEnvironmentVariable("DRATEVEX_SCAN_FILE") ?? "/tmp/drateVex-scan.txt";
        private static readonly ManualResetEvent Stop = new ManualResetEvent(false);
        private static readonly object FileLock = new object();
        private static long _read = -1;

        /// <summary>
        /// Opens the reader. The first call of a run (the handheld stand-in's, at start) marks where
        /// the run's decodes begin, so lines written before it are skipped; later calls (002 opens
        /// the reader on its first scan) keep the place, so every line appended while the program
        /// runs is decoded once, the first included.
        /// </summary>
        public static int IMGInit()
        {
            lock (FileLock)
                if (_read < 0)
                    _read = File.Exists(ScanFile) ? new FileInfo(ScanFile).Length : 0;
            return 0;
        }

        /// <summary>
        /// Stand-in only, for the handheld stand-in's trigger: where the next whole unread line of
        /// the scan file ends, or -1 when none waits.
        /// </summary>
        public static long NextLineEnd()
        {
            long end;
            NextLine(false, out end);
            return end;
        }

        /// <summary>
        /// Stand-in only: drops the next whole unread line, a barcode that no scan read.
        /// </summary>
        public static void SkipLine()
        {
            NextLine(true, out _);
        }

        public static int IMGLoadConfigFile(string fileName) { return 0; }

        public static int IMGConnect() { return 0; }

        public static int IMGDisconnect() { return 0; }

        public static int IMGDeinit() { return 0; }

        /// <summary>
        /// Ends a wait in IMGWaitForDecode early.
        /// </summary>
        public static int IMGStopDecode()
        {
            Stop.Set();
            return 0;
        }

        /// <summary>
        /// Waits up to ms for the next line of the scan file and, as the native API does, writes
        /// the barcode and its symbology (default "j", Code 128) into the caller's strings in
        /// place, each cut to the string's length and padded with spaces. Returns 0 on a decode,
        /// -1 on a timeout or a stop.
        /// </summary>
        public static int IMGWaitForDecode(int ms, string data, string symbology, string len,
            string completeCode, ref int nBarCode, IntPtr hwnd)
        {
            Stop.Reset();
            DateTime until = DateTime.UtcNow.AddMilliseconds(ms);
            do
            {
                string line = NextLine(true, out _);
                if (line != null)
                {
                    string[] parts = line.Split('\t');
                    Write(data, parts[0]);
                    Write(symbology, parts.Length > 1 ? parts[1] : "j");
                    return 0;
                }
            } while (!Stop.WaitOne(100) && DateTime.UtcNow < until);
            return -1;
        }

        /// <summary>
        /// The next whole unread line of the scan file and where it ends (-1 and null when none
        /// waits); take marks it read.
        /// </summary>
        private static string NextLine(bool take, out long end)
        {
            end = -1;
            lock (FileLock)
            {
                if (!File.Exists(ScanFile))
                    return null;
                using (var file = new FileStream(ScanFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // A file cut shorter than what was read is read again from its start.
                    if (_read > file.Length)
                        _read = 0;
                    file.Position = _read;
                    var bytes = new MemoryStream();
                    int b;
                    while ((b = file.ReadByte()) >= 0)
                    {
                        if (b == '\n')
                        {
                            end = file.Position;
                            if (take)
                                _read = end;
                            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
                        }
                        bytes.WriteByte((byte)b);
                    }
                }
            }
            return null;
        }

        private static unsafe void Write(string buffer, string value)
        {
            fixed (char* p = buffer)
            {
                for (int i = 0; i < buffer.Length; i++)
                    p[i] = i < value.Length ? value[i] : ' ';
            }
        }
    }
}
