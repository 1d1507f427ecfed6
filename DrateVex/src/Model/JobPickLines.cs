/*
 * ORM entity with an identity key for a job pick line, adding task, header, item type and
 * description fields to the base pick. TaskName and ItemType are required and limited to 20
 * characters, while TaskSequence may be null.
 */
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity(KeyScheme = KeyScheme.Identity)]
    public class JobPickLines : BasePick
    {
        [Field(Length = 20, AllowsNulls = false)]
        public string TaskName { get; set; }
        [Field(AllowsNulls = true)]
        public int? TaskSequence { get; set; }

        [Field(AllowsNulls = false)]
        public double HeaderId { get; set; }

        [Field(Length = 20, AllowsNulls = false)]
        public string ItemType { get; set; }

        [Field(Length = 100, AllowsNulls = true)]
        public string ItemDescription { get; set; }
    }
}
