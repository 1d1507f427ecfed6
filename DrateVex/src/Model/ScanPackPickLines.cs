/*
 * Stored pick record with an identity key. It adds a delivery number, pick and line system ids,
 * and an optional carton code of up to 20 characters to the BasePick fields.
 */
using OpenNETCF.ORM;
using DrateVex.Common;

namespace DrateVex.Model
{
    [EntityAttribute(KeyScheme.Identity)]
    public class ScanPackPickLines : BasePick
    {
        [FieldAttribute(AllowsNulls = false)]
        public int DeliveryNo { get; set; }
        [FieldAttribute(AllowsNulls = false)]
        public double PickSysId { get; set; }
        [FieldAttribute(AllowsNulls = false)]
        public double LineSysId { get; set; }
        [FieldAttribute(AllowsNulls = true, Length = 20)]
        public string Carton { get; set; }
        public ScanPackPickLines() { }
    }
}
