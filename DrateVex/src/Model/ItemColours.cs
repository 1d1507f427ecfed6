/*
 * Keyless ORM entity pairing an item code with a colour code; either field may be null.
 */
namespace DrateVex.Model
{
    using OpenNETCF.ORM;

    [Entity(KeyScheme.None)]
    public class ItemColours
    {
        [Field(Length = 50, AllowsNulls = true)]
        public string ItemCode { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string ColourCode { get; set; }
    }
}
