/*
 * Treats a barcode as a pallet barcode when it matches the configured regular expression; with no
 * pattern set, nothing matches.
 */
using DrateVex.Config;
using System.Text.RegularExpressions;

namespace DrateVex.Model
{
    class Pallet
    {
        internal static bool IsPalletBarcode(string barcode)
        {
            if (string.IsNullOrEmpty(ProgramSettings.Instance.PalletMatchPattern))
            {
                return false;
            }

            return Regex.IsMatch(barcode, ProgramSettings.Instance.PalletMatchPattern); 
        }
    }
}
