/*
 * Stand-in for the handheld's scan trigger. A line appended to the scan file (read by the Calib
 * stand-in) is a barcode held in front of the scanner, so the trigger is pulled for it: the scan
 * key F20 goes down on the focused control of the active form, through the control's own key
 * handling as the device's key does, and comes up once the scanner has read the line. A line that
 * no scan reads within two seconds (a screen that takes no scans) is dropped.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Calib.IMGLibNet;

namespace Handheld
{
    static class Trigger
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101;
        private static readonly MethodInfo WndProc =
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly object StartLock = new object();
        private static Thread _watcher;

        /// <summary>
        /// Starts the one watcher, however many device objects are made, and opens the scanner's
        /// reader here, at start, so lines written before the program started stay unread.
        /// </summary>
        internal static void Start()
        {
            lock (StartLock)
            {
                if (_watcher != null)
                    return;
                Api.IMGInit();
                _watcher = new Thread(Watch) { IsBackground = true, Name = "Scan trigger" };
                _watcher.Start();
            }
        }

        private static void Watch()
        {
            while (true)
            {
                Thread.Sleep(100);
                long line = Api.NextLineEnd();
                if (line < 0)
                    continue;
                Control control = Press(WM_KEYDOWN, null);
                DateTime until = DateTime.UtcNow.AddSeconds(2);
                while (Api.NextLineEnd() == line && DateTime.UtcNow < until)
                    Thread.Sleep(50);
                if (control != null)
                    Press(WM_KEYUP, control);
                if (Api.NextLineEnd() == line)
                    Api.SkipLine();
            }
        }

        /// <summary>
        /// Sends the scan key's message to control, or on key down to the focused control of the
        /// active form (without a window manager, the last form shown), on that form's thread.
        /// Returns the control, or null when there is none or it went away.
        /// </summary>
        private static Control Press(int message, Control control)
        {
            try
            {
                Control target = control ?? Form.ActiveForm ?? Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (target == null || target.IsDisposed)
                    return null;
                return (Control)target.Invoke(new Func<Control>(() =>
                {
                    if (control == null)
                        while (target is ContainerControl && ((ContainerControl)target).ActiveControl != null)
                            target = ((ContainerControl)target).ActiveControl;
                    WndProc.Invoke(target, new object[] { Message.Create(target.Handle, message, (IntPtr)Keys.F20, IntPtr.Zero) });
                    return target;
                }));
            }
            catch (Exception)
            {
                // The form closed (or the list of forms changed) meanwhile: nothing to press on.
                return null;
            }
        }
    }
}
