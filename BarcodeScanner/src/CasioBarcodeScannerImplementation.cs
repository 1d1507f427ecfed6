/*
 * Drives the handheld's barcode reader through one shared object that opens either the imager
 * library or the laser library when it is built, chosen by whether imager initialization reports
 * -6. Scan stores the caller's callback and starts a background thread for the chosen reader. That
 * thread waits for a decode, passes the data and a symbology name to the callback, and then clears
 * a running flag so another Scan can start. Stop asks the driver to end a scan and, for the laser,
 * signals the wait handle so the thread wakes early. One lock guards the running flag and
 * callback, another serializes every library call, and ShutDown closes the reader and drops the
 * instance.
 */
namespace BarcodeScanner
{
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// This class specializes in managing the scanner on a Casio PocketView CV-3350B and CV-3460 class
    /// of devices.  For unknown reasons, when using two separate objects to control the imager or the
    /// laser, just opening the laser library using the two objects will mess up the Symbol barcode 
    /// imager drivers.  They won't work until the device gets reset either with a soft or hard device
    /// reset.  By sharing one connection across all barcode readings, it works.  I don't have a clue
    /// in the world why, but it does, so that is how I implemented it... a singleton class which
    /// can open up either a barcode imager or laser scanner, and use it whenever barcode reads are
    /// required.
    /// 
    /// Call ShutDown before the program exits to close the imager|laser.  The library itself is
    /// very unstable, be warned.
    /// </summary>
    internal class CasioBarcodeScannerImplementation
	{
		// Use this lock when you call into the imager, else c.///k up the Symbol driver
        private static readonly object threadMonitor = new object();
        /// <summary>
        /// Serializes every call into the imager and laser libraries, including those made from
        /// worker threads. Code holding threadMonitor may take this lock inside it, but no path
        /// takes threadMonitor while holding this one, so the two never wait on each other in
        /// opposite order.
        /// </summary>
        private static string casioApiLock = new string('c', 10);
        /// <summary>
        /// Built during type initialization, so the reader is opened the first time the class is
        /// touched; after ShutDown sets it to null, Instance builds a new one.
        /// </summary>
        private static CasioBarcodeScannerImplementation instance = new CasioBarcodeScannerImplementation();

        // coredll functiosn to control the events thrown by the driver
        private const uint INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// Native Windows CE kernel calls used only by the laser path's scan event: creating it,
        /// waiting on it with a time limit, and changing its state.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string spName);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hHandle);

        /// <summary>
        /// Takes one of the EVENT values below: SET signals the handle and RESET clears it, which
        /// is how Stop and Scan steer the laser thread's wait.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool EventModify(IntPtr hEvent, EVENT ef);
        internal enum EVENT
        {
            PULSE = 1,
            RESET = 2,
            SET = 3,
        }

        /// <summary>
        /// The event mechanism to hand control back to the actual application.  Named in 
        /// mixed-case as this is an event in C#, rather than an event in Native C
        /// </summary>
        private event DrateVex.Device.OnBarcodeScannedEvent OnBarcode;
        /// <summary>
        /// Handle from CreateEvent in the laser setup; it stays IntPtr.Zero when the imager is used
        /// or when setup throws before the event is created.
        /// </summary>
        private IntPtr scanEvent = IntPtr.Zero;
        /// <summary>
        /// True from the moment Scan starts a thread until that thread's finally block runs; it is
        /// only read and written under threadMonitor, so at most one read thread exists.
        /// </summary>
        private bool bThreadRunning = false;

        /// <summary>
        /// Constructor providing all of the singleton-based management for the class
        /// It's pretty simple.  Either the imager or the laser is active.  Both are not.
        /// </summary>
        private CasioBarcodeScannerImplementation()
        {
            // see if we can open the imager driver first
			lock (casioApiLock) {
				// Any IMGInit result other than -6 is taken as an imager being present; the choice
				// is made once here and fixed for the life of this object.
				this.Imager = (Calib.IMGLibNet.Api.IMGInit() != -6);
			}

            // if we have an imager, open it
            if (this.Imager)
            {
				lock (casioApiLock) {
					// Loads settings from the file on flash storage before connecting, so the
					// connection opens with those settings.
					Calib.IMGLibNet.Api.IMGLoadConfigFile(@"\FlashDisk\System Settings\IMGSet.ini");
					Calib.IMGLibNet.Api.IMGConnect();
				}
            }

                // if we not an imager at the moment, load the laser with the defaults
            else
            {
				lock (casioApiLock) {
					// If any call in this block throws, the rest of the setup is skipped, the
					// exception is swallowed and the object is still created with Imager false, so
					// later scans take the laser path.
					try {
						Calib.OBReadLibNet.Api.OBRLoadConfigFile();

						// Set up options for code 39
						Calib.OBReadLibNet.Api.OBRSetScanningKey(0);
						Calib.OBReadLibNet.Api.OBRSetBuffType(0);
						// No window or handle is passed here or to OBROpen; the named event
						// created below, auto-reset and initially unsignalled, is what the laser
						// thread later waits on.
						Calib.OBReadLibNet.Api.OBRSetScanningNotification(2, IntPtr.Zero);

						// use default 1ST flag
						Calib.OBReadLibNet.Api.OBRSetScanningCode(131071); //33025(for Code128 only);

						// specify field widths and caheck
						Calib.OBReadLibNet.Api.OBRSetCode39Option(1, 2, 50, 3, 0, 1);

						// specify field widths and caheck
						Calib.OBReadLibNet.Api.OBRSetCode128Option(1, 2, 60, 8, 1);

						// To save config data and copy to flash, you may use OBRConfigFileSave().
						Calib.OBReadLibNet.Api.OBRSetBuffType(0);

						// WPCA
						Calib.OBReadLibNet.Api.OBRSetWPCOptionEx(1, 8, 13, 1, 1, 0);

						// WPCE
						Calib.OBReadLibNet.Api.OBRSetUPCEOptionEx(1, 9, 12, 1, 1, 0);

						// placeholder for the barcode scan event
						scanEvent = CreateEvent(IntPtr.Zero, false, false, "OBRScanningEvent");

						// Open
						Calib.OBReadLibNet.Api.OBROpen(IntPtr.Zero, 0);
					} catch (Exception) {
						int _thisStatementIsHereJustToSetABreakpoint = (0);
						_thisStatementIsHereJustToSetABreakpoint++;
					}
				}
            }
        }

        /// <summary>
        /// Starts up a barcode read.  Returns immediately on some sort of background thread...
        /// </summary>
        /// <param name="notifier">The method to callback|event through when the barcode gets read</param>
        internal void Scan(DrateVex.Device.OnBarcodeScannedEvent notifier)
        {
            // Holding threadMonitor makes checking and setting bThreadRunning one step, so two
            // callers cannot both start a thread; a Scan made while a read runs returns at once
            // and its notifier is never called.
            lock (threadMonitor)
            {
                // just a way to avoid collisions in the driver...
                if (this.bThreadRunning)
                    return;

                this.bThreadRunning = true;
                // Clears any signal left by an earlier Stop so that the new laser thread's 5000 ms
                // wait does not end at once.
                EventModify(scanEvent, EVENT.RESET);

                // stash the callback provided by the caller
                this.OnBarcode = notifier;

                // create and start our thread for sane object coding
                Thread thread = new Thread(this.Imager
                                ? new ThreadStart(ReadBarcodeThreadImager)
                                : new ThreadStart(ReadBarcodeThreadLaser));
                // Scan returns right after starting the thread; the notifier is later invoked on
                // that worker thread, not on the thread that called Scan.
                thread.Start();
            }
        }

        /// <summary>
        /// This is just an interrupt-option to kill a scan by sending the appropriate values to the
        /// drivers to gracefully stop a scan operation.
        /// </summary>
        internal void Stop()
        {
            lock (threadMonitor)
            {
                // Does nothing when no read thread is running, so a Stop with no scan in progress
                // never touches the driver.
                if (this.bThreadRunning)
                {
                    // Because threadMonitor is still held, the read thread cannot clear
                    // bThreadRunning between the check and the driver call; if that thread is
                    // inside a library call, this waits for it to finish.
                    lock (casioApiLock) {
                        // instruct the driver to stop scanning operations...
                        if (this.Imager)
                            Calib.IMGLibNet.Api.IMGStopDecode();
                        else
                        {
                            Calib.OBReadLibNet.Api.OBRStopScanning();
                            // Signalling the event wakes ReadBarcodeThreadLaser from
                            // WaitForSingleObject before its 5000 ms limit, after which it reads
                            // the last event status.
                            EventModify(scanEvent, EVENT.SET);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This really just spins up an imager barcode read operation
        /// </summary>
        internal void ReadBarcodeThreadImager()
        {
            string bufBarcodeData;
            // Fixed-width strings of spaces passed as output buffers for symbology, length and
            // complete code; only the data and symbology buffers are used afterwards.
            string bufSymbology = "    ";
            string tmpLen = "  ";
            string tmpCompleteCode = "  ";
            string tmpBarcodeData = "";
            string tmpSymbology = "";
            int nBarCode = 0;

            // Pre-load the buffer with spaces to set the length of the string
            bufBarcodeData = "";
            // A 500-character string of spaces is the room given for barcode data; Trim later
            // removes the padding, so any leading or trailing spaces in the data are lost as well.
            bufBarcodeData = bufBarcodeData.PadRight(500, ' ');

            // IMGWaitForDecode is called with 10000 and without casioApiLock, so Stop can take
            // that lock and call IMGStopDecode while this call is still waiting.
            try
            {
                // go get the barcode and push back a return result status
                int vReturn = Calib.IMGLibNet.Api.IMGWaitForDecode(10000, bufBarcodeData,
                                                 bufSymbology, tmpLen, tmpCompleteCode,
                                                 ref nBarCode, IntPtr.Zero);

                // check the return code...
                if (vReturn == 0 && this.OnBarcode != null)
                {
                    // Data is delivered only on a zero return with a callback registered; any
                    // other return is dropped without notice. Example: a buffer holding ABC123
                    // followed by 494 spaces is passed on as ABC123.
                    tmpBarcodeData = bufBarcodeData.Trim();
                    tmpSymbology = bufSymbology.Trim();

                    // this raises the event in the assembly to notify the caller that the
                    // barcode has been read, and deliver it to the caller...
                    this.OnBarcode(tmpBarcodeData, tmpSymbology);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // release our lock around the local thread management to aloow this
                // thread to be torn down and replaced with a new version of itself
                lock (threadMonitor)
                {
                    // Clearing the flag and the callback together under threadMonitor lets the
                    // next Scan start and keeps a later Stop from reaching the driver for a
                    // finished read.
                    this.bThreadRunning = false;
                    this.OnBarcode = null;
                }
            }
        }

        /// <summary>
        /// This spins up a laser barcode read operation
        /// </summary>
        internal void ReadBarcodeThreadLaser()
        {
            string barcodeValue = "";
            string barcodeSymbology = "";

            try
            {
                int status; int i;

                // Scanning starts under the library lock, but the wait below is done outside it so
                // that Stop can take the lock and signal the event.
                lock (casioApiLock) {
					Calib.OBReadLibNet.Api.OBRStartScanning(1);
                }

                // The return value is not checked, so a timeout after 5000 ms and a signal from
                // Stop both go on to read the last event status.
                WaitForSingleObject(scanEvent, 5000);

                status = 0;
				lock (casioApiLock) {
					Calib.OBReadLibNet.Api.OBRGetLastEventStatus(ref status);
				}
                switch (status)
                {
                    // On status 1 scanning is stopped and the callback run only if
                    // LaserReadBarcode finds data; when it returns false, no stop call is made.
                    case 1:
                        // we got a successful barcode read
                        if (LaserReadBarcode(ref barcodeValue, ref barcodeSymbology))
                        {
							lock (casioApiLock) {
								Calib.OBReadLibNet.Api.OBRStopScanning();
							}

                            // notify the caller about the event when we get a hit
                            if (this.OnBarcode != null)
                                this.OnBarcode(barcodeValue, barcodeSymbology);
                        }
                        break;

                    // get in this state if we cannot read the barcode within the timeout period
                    // if it was a real problem, we would have gotten an event in the OBR thingie...
                    case 3:
						// After stopping, up to 10 calls to LaserReadBarcode empty any buffered
						// reads and quit at the first call that finds nothing; their values are
						// discarded and the callback is not run.
						lock (casioApiLock) {
							Calib.OBReadLibNet.Api.OBRStopScanning();
						}

                        // just re-read to use up any remaining potential barcodes
                        for (i=0; i<10; i++)
                            if (!LaserReadBarcode(ref barcodeValue, ref barcodeSymbology))
                                break;

                        break;

                    // Resetting leaves the auto-reset event unsignalled so the next Scan starts
                    // from a clear state; no stop call is made on this path.
                    default:

                        // just reset the driver, any and all errors, including the constant
                        // reporting of the device temperature, if we should need to look at
                        // it for the overheated device.  at least waiting for cooldown if needd
                        EventModify(scanEvent, EVENT.RESET);
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // teardown our local state and allow for another scanner thread to be created
                lock (threadMonitor)
                {
                    // Only the running flag is cleared here; OnBarcode keeps the last notifier
                    // until the next Scan replaces it.
                    this.bThreadRunning = false;
                }
            }
        }

        /// <summary>
        /// And the guts of the laser read operation.
        /// </summary>
        /// <param name="lastBarcode">returns the value found by the laser</param>
        /// <param name="lastSymbology">returns the symbology/mode of the barcode found by the laser</param>
        /// <returns></returns>
        private bool LaserReadBarcode(ref string lastBarcode, ref string lastSymbology)
        {
            // The status filled by OBRGetStatus is used as the number of data bytes waiting; zero
            // means nothing to read, and the ref arguments are then left unchanged.
            int status = 0;
            byte scannerSlot = 0;
            byte eventCode = 0;
            int symbologyType = 0;
            int i;
            string barcodeValue;
            byte[] barcodeData = new byte[1024];

            // the alternate method calls initialization of a callback to get the 
            // barcode read event rather than to wait for it...

            barcodeValue = "";

			lock (casioApiLock) {
				Calib.OBReadLibNet.Api.OBRGetStatus(ref status, ref scannerSlot);
			}

            if (status != 0)
            {
				lock (casioApiLock) {
					Calib.OBReadLibNet.Api.OBRGets(barcodeData, ref symbologyType, ref eventCode);
				}

                // decypher the symbology used to read the barcode...
                barcodeValue = "";
                // Each of the first status bytes becomes one character by its numeric value.
                // Example: status 3 with bytes 65, 66 and 67 gives ABC.
                for (i = 0; i < status; i++)
                    barcodeValue = barcodeValue + System.Convert.ToChar(barcodeData[i]);

                lastSymbology = "n/a";
                // symbologyType is matched only against single-bit values; a value with several
                // bits set, such as 514, or any other unlisted value yields n/a.
                switch (symbologyType)
                {
                    case 1:    lastSymbology = "Code 39";                break;
                    case 2:    lastSymbology = "Codabar";                break;
                    case 4:    lastSymbology = "EAN Addon";              break;
                    case 8:    lastSymbology = "EAN";                    break;
                    case 16:   lastSymbology = "UPC Addon";              break;
                    case 32:   lastSymbology = "UPC";                    break;
                    case 64:   lastSymbology = "Industrial 2 of 5";      break;
                    case 128:  lastSymbology = "Interleaved 2 of 5";     break;
                    case 256:  lastSymbology = "Code 93";                break;
                    case 512:  lastSymbology = "Code 128";               break;
                    case 1024: lastSymbology = "MSI";                    break;
                    case 2048: lastSymbology = "IATA";                   break;
                    case 4096: lastSymbology = "RSS-14";                 break;
                    case 8192: lastSymbology = "RSS Limited";            break;
                    case 16384: lastSymbology = "RSS Expanded";          break;
                    case 32768: lastSymbology = "RSS-14 Stacked";        break;
                    case 65536: lastSymbology = "RSS Expanded Stacked";  break;
                    default:   lastSymbology = "n/a";                    break;
                }

                // always clear the driver's internal buffer

				lock (casioApiLock) {
					// The buffer is cleared only after data has been read; when status is 0 the
					// method returns before reaching this call.
					Calib.OBReadLibNet.Api.OBRClearBuff();
				}

                lastBarcode = barcodeValue;
                return true;
            }
            else
                return false;
        }

		/// <summary>
		///  This method determines if the key opressed also happens to be a scan-key, typically
		///  on the scanner handheld?
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		internal static bool IsScanKey(Keys e) {
			// F20, F21 and F24 are the keys treated as scan triggers; every other key returns
			// false.
			return (e == Keys.F24 || e == Keys.F20 || e == Keys.F21);
		}

		/// <summary>
		/// Set only by the constructor; Scan, Stop and ShutDown all branch on it, so the reader
		/// type cannot change without building a new instance.
		/// </summary>
		internal bool Imager {
			get;
			private set;
		}

		/// <summary>
		/// Provides static access to the singleton property of the device, if this gets called, there
		/// is no way to know what the current status of the application is, this simply makes sure
		/// the singleton exists, and that is it.
		/// </summary>
		internal static CasioBarcodeScannerImplementation Instance {
			get {
				// Rebuilds the object after ShutDown has set the field to null, which opens the
				// reader again through the constructor.
				if (CasioBarcodeScannerImplementation.instance == null) {
					CasioBarcodeScannerImplementation.instance = new CasioBarcodeScannerImplementation();
				}

				return CasioBarcodeScannerImplementation.instance;
			}
		}

		/// <summary>
		/// And the other half of the singleton pattern.  This allows the class to always
		/// existst.  The class internally manages whether it is an imager or a laser as 
		/// when the object is created.  This will close down the device in either case...
		/// </summary>
		internal static void ShutDown() {
			// Closes whichever reader the constructor opened, as recorded in Imager, under the
			// library lock; a second call in a row does nothing because the field is then null.
			if (CasioBarcodeScannerImplementation.instance != null) {
				if (CasioBarcodeScannerImplementation.instance.Imager) {
					lock (casioApiLock) {
						Calib.IMGLibNet.Api.IMGDisconnect();
						Calib.IMGLibNet.Api.IMGDeinit();
					}
				}
				else {
					lock (casioApiLock) {
						Calib.OBReadLibNet.Api.OBRClose();
						// The constructor's scan event is closed too; a rebuild creates a new one.
						CloseHandle(CasioBarcodeScannerImplementation.instance.scanEvent);
					}
				}

				// With the field cleared, the next Instance access constructs the object again and
				// reopens the reader.
				CasioBarcodeScannerImplementation.instance = null;
			}
		}

    }
}
