/*
 * Converts a line-type caption into LineType by exact, case-sensitive match on four captions; any
 * other text, including null, yields LineType.Item.
 */
using DrateVex.Common;

namespace DrateVex.Model
{
    public static class LineTypeHelper
    {
        public static LineType Parse(string s)
        {
            if (s == "Item Code")
                return LineType.Item;
            if (s == "Task Bill Code")
                return LineType.TaskBillCode;
            if (s == "Descriptor Code")
                return LineType.Descriptor;
            if (s == "Labour Code")
                return LineType.Labour;

            return LineType.Item;
        }
    }
}
