using System;
using System.Reflection;
using System.Windows.Forms;

namespace Utility
{
    /// <summary>
    /// Types a key into the focused control, for keys the device's keypad lacks.
    /// </summary>
    static class KeyPress
    {
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_CHAR = 0x102;

        /// <summary>
        /// Sends key down, the character it types (numeric keypad keys only, e.g. Keys.Subtract
        /// types '-'), and key up to the focused control, as the message loop would. silent asks
        /// the device for no key click; there is none here.
        /// </summary>
        internal static void Press(Keys key, bool silent)
        {
            Control target = null;
            foreach (Form form in Application.OpenForms)
                if (form.ContainsFocus)
                    target = form;
            while (target is ContainerControl && ((ContainerControl)target).ActiveControl != null)
                target = ((ContainerControl)target).ActiveControl;
            if (target == null)
                return;

            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            Action<int, int> send = (msg, wParam) =>
                wndProc.Invoke(target, new object[] { Message.Create(target.Handle, msg, (IntPtr)wParam, IntPtr.Zero) });
            send(WM_KEYDOWN, (int)key);
            if (key >= Keys.NumPad0 && key <= Keys.Divide)
                send(WM_CHAR, "0123456789*+,-./"[key - Keys.NumPad0]);
            send(WM_KEYUP, (int)key);
        }
    }
}
