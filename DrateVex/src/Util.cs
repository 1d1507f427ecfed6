using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DrateVex.Config;

namespace DrateVex
{
    /// <summary>
    /// Small helpers shared by the model and the flows.
    /// </summary>
    static class Util
    {
        /// <summary>
        /// Every value of the enum type of the sample.
        /// </summary>
        internal static IEnumerable<T> GetValues<T>(T sample)
        {
            return Enum.GetValues(sample.GetType()).Cast<T>();
        }

        /// <summary>
        /// Parses a number, giving the default when the text is not one.
        /// </summary>
        internal static double ParseNumber(string text, double defaultValue)
        {
            double d;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : defaultValue;
        }

        internal static string FormatDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("dd/MM/yyyy") : "";
        }

        /// <summary>
        /// Stops the module with a message when the server is older than the version it needs.
        /// </summary>
        internal static void CheckRequiredServerVersion(string version, string module)
        {
            Version server;
            try
            {
                server = new Version(ProgramSettings.Instance.ServiceVersion);
            }
            catch
            {
                server = new Version(0, 0);
            }
            if (server < new Version(version))
                throw new Exception(module + " requires server version " + version + " or later.");
        }
    }
}
