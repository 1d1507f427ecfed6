/*
 * Persisted carton record tied to an order and delivery, with helpers that check a scanned
 * barcode's format and extract a number from it.
 */
using System;
using System.Text.RegularExpressions;

namespace DrateVex.Model
{
    [OpenNETCF.ORM.Entity]
    public class Carton
    {
        [OpenNETCF.ORM.Field(AllowsNulls = false)]
        public int ID { get; set; }

        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls = false)]
        public string OrderNo { get; set; }

        [OpenNETCF.ORM.Field(AllowsNulls = false)]
        public int DeliveryNo { get; set; }

        [OpenNETCF.ORM.Field(Length = 30, AllowsNulls = false)]
        public string SSCC { get; set; }

        [OpenNETCF.ORM.Field(Length = 30, AllowsNulls = false)]
        public string Barcode { get; set; }

        /// <summary>
        /// Throws unless the barcode is '00' followed by 18 digits, then parses the 8 characters
        /// starting at index 11; for example, '00123456789012345678' yields '01234567', which
        /// parses to 1234567.
        /// </summary>
        internal static int Parse(string barcode)
        {
            if (!IsCartonBarcode(barcode))
            {
                throw new Exception("Invalid carton number!");
            }
            return int.Parse(barcode.Substring(11, 8));
        }

        internal static bool IsCartonBarcode(string barcode)
        {
            return Regex.IsMatch(barcode, @"^00([0-9]{18})$");
        }
    }
}
