/*
 * ORM entity with an identity key for one dispatch pick line, adding delivery, header, sales-line,
 * carton, category and quantity fields to the base pick. Its two equality helpers decide whether
 * two picks refer to the same line, one including the carton in the comparison and one without it.
 */
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity(KeyScheme = KeyScheme.Identity)]
    public class DispatchPickLines : BasePick
    {
        [Field(AllowsNulls = false)]
        public int DeliveryNo { get; set; }

        [Field(AllowsNulls = false)]
        public double HeaderId { get; set; }

        [Field(AllowsNulls = false)]
        public double SalesLineId { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string Carton { get; set; }

        [Field(Length = 20, AllowsNulls = true)]
        public string Category { get; set; }

        [Field(AllowsNulls = true)]
        public double RequiredQty { get; set; }

        [Field(AllowsNulls = true)]
        public double RemainingQty { get; set; }

        /// <summary>
        /// Matches when the base comparison passes and DeliveryNo, Carton and HeaderId are all
        /// equal; SalesLineId, Category and the quantities are not compared. Carton is compared as
        /// a string, so two null cartons count as equal.
        /// </summary>
        public override bool IsTheSame(IPick pick)
        {
            var p = pick as DispatchPickLines;
            if (!base.IsTheSame(p))
            {
                return false;
            }
            if (DeliveryNo != p.DeliveryNo)
            {
                return false;
            }
            if (Carton != p.Carton)
            {
                return false;
            }
            if (HeaderId != p.HeaderId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same checks as IsTheSame except Carton, so picks of one line that differ only in carton
        /// compare equal.
        /// </summary>
        public bool IsTheSameIgnoreCarton(IPick pick)
        {
            var p = pick as DispatchPickLines;
            if (!base.IsTheSame(p))
            {
                return false;
            }
            if (DeliveryNo != p.DeliveryNo)
            {
                return false;
            }
            if (HeaderId != p.HeaderId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Typed wrapper around the base Copy for this entity type.
        /// </summary>
        public DispatchPickLines Duplicate()
        {
            return Copy<DispatchPickLines>();
        }
    }
}
