/*
 * Adds nothing to BasePick and is mapped as an ORM entity with an identity key.
 */
using OpenNETCF.ORM;

namespace DrateVex.Model
{
    [Entity(KeyScheme.Identity)]
    public class StocktakePickLines : BasePick
    {
    }
}    
