using OpenNETCF.ORM;

namespace DrateVex.Model
{
    /// <summary>
    /// Receipt pick line entity of a purchase order; KeyScheme.Identity makes the store generate
    /// its key.
    /// </summary>
    [Entity(KeyScheme.Identity)]
    public class ReceivalPickLines : BasePick
    {
    }
}
