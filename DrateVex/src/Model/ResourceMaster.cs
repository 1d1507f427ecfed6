/*
 * Persisted resource with a required name of up to 30 characters and an optional number of up to
 * 20.
 */
using DrateVex.Config;

namespace DrateVex.Model
{
    [OpenNETCF.ORM.Entity]
    public class ResourceMaster
    {
        [OpenNETCF.ORM.Field(Length = 30, AllowsNulls=false)]
        public string ResourceName { get; set; }

        [OpenNETCF.ORM.Field(Length = 20, AllowsNulls = true)]
        public string ResourceNumber { get; set; }
    }
}
