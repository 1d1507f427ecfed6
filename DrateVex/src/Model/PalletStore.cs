/*
 * Plain pairing of a pallet code with a location code.
 */
using OpenNETCF.ORM;

using Xml = System.Xml.Serialization;

namespace DrateVex.Model
{
    public class PalletStore
    {
        public string Pallet { get; set; }
        public string Location { get; set; }    
    }
}
