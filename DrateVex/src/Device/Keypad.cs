using DrateVex.Common;

namespace DrateVex.Device
{
    /// <summary>
    /// Static front for a keypad plugin; Input is Unknown until Initialise has loaded one.
    /// </summary>
    static class Keypad
    {
        private static IKeypad _keypad;

        internal static void Initialise()
        {
            _keypad = PluginHelper.Load<IKeypad>();
        }

        internal static KeypadInput Input
        {
            get
            {
                if (_keypad != null)
                    return _keypad.Input;
                return KeypadInput.Unknown;
            }
        }
    }
}
