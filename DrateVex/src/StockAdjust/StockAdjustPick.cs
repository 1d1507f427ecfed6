/*
 * A receival pick line with one extra stored field, OriginalQty, declared as nullable in the ORM.
 */
using OpenNETCF.ORM;
using DrateVex.Model;
using Xml = System.Xml.Serialization;

namespace DrateVex.StockAdjust
{
    public class StockAdjustPick : ReceivalPickLines
    {
        [Field(AllowsNulls = true)]
        internal double OriginalQty { get; set; }
    }
}
