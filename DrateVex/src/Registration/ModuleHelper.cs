/*
 * Converts Modules flags from text, an integer or a name form, and back to these forms. It also
 * expands a registration integer with the modules it implies.
 */
namespace DrateVex.Registration
{
    using System;

    internal class ModuleHelper
    {
        internal static Modules ToEnum(string modules)
        {
            // Text splits on commas and semicolons, and each name is parsed ignoring case. A part
            // that fails to parse is skipped, so "PutAway;bad" gives PutAway, and empty text gives
            // None.
            var parts = modules.Split(new[]{',', ';'});

            var ret = Modules.None;
            foreach (var m in parts)
            {
                try
                {
                    ret |= (Modules)Enum.Parse(typeof(Modules), m, true);
                }
                catch
                {
                }
            }
            return ret;
        }

        internal static Modules ToEnum(int modules)
        {
            // Integer bits are accepted even when they match no named flag.
            return (Modules)Enum.ToObject(typeof(Modules), modules);
        }

        internal static int ToInt(Modules m)
        {
            return Convert.ToInt32(m);
        }

        internal static string ToString(Modules m)
        {
            return m.ToString("G");
        }

        internal static Modules MapRegistration(int modules)
        {
            var m = ToEnum(modules);

            //  Modules.ReceivePurchaseOrders - if you have RPO add Modules.PutAway
            if ((m & Modules.ReceivePurchaseOrders) != 0)
            {
                // ReceivePurchaseOrders brings in PutAway, and StockAdjustment is added to every
                // result, so it is set even when the input is 0.
                m |= Modules.PutAway;
            }

            //all clients have stock adjusements
            m |= Modules.StockAdjustment;
            
            return m;
        }
    }
}
