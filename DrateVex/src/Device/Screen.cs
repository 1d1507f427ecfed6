/*
 * Holds a single IScreen plugin loaded by PluginHelper and forwards Set and UnSet to it; before
 * Initialise runs, or if the load gives null, both calls do nothing.
 */
using DrateVex.Common;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DrateVex.Device
{
    static class Screen
    {
        private static IScreen _screen;

        /// <summary>
        /// Call once only
        /// </summary>
        internal static void Initialise()
        {
            _screen = PluginHelper.Load<IScreen>();
        }

        internal static void Set()
        {
            if (_screen != null)
                _screen.Set();
        }

        internal static void UnSet()
        {
            if (_screen != null)
                _screen.UnSet();
        }
    }
}
