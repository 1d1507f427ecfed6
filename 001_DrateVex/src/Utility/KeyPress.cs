using System.Windows.Forms;

namespace Utility
{
    /// <summary>
    /// Sends a key to the focused control as if it had been typed, for keys the device's keypad
    /// lacks.
    /// </summary>
    static class KeyPress
    {
        /// <summary>
        /// Presses and releases key, with Shift held down when shift is true; the key is named in
        /// braces for SendKeys, e.g. Keys.Subtract as {SUBTRACT}.
        /// </summary>
        internal static void Press(Keys key, bool shift)
        {
            SendKeys.Send((shift ? "+" : "") + "{" + key.ToString().ToUpperInvariant() + "}");
        }
    }
}
