/*
 * Hands out increasing integer ids from two independent counters kept under one registry key in
 * the local machine hive; each new value is stored back before it is returned.
 */
using System;
using Microsoft.Win32;

namespace DrateVex.Model
{
    static class Counter
    {
        const string Regkey = @"Software\ASP\DrateVex\Counters";
        
        internal static int GenerateId()
        {
            var rk = Registry.LocalMachine.CreateSubKey(Regkey);
            // A missing value defaults to 1, so the first id issued is 2; a stored 7 returns and
            // stores 8.
            var val = (int)rk.GetValue("PickCounter", 1);
            val++;
            // Wraps so that ids stay between 1 and Int32.MaxValue - 1: a stored value of MaxValue
            // - 1 yields 1.
            if (val == Int32.MaxValue)
            {
                val = 1;
            }
            rk.SetValue("PickCounter", val);
            rk.Close();
            return val;
        }

        internal static int HistoryCounterGenerateId()
        {
            var rk = Registry.LocalMachine.CreateSubKey(Regkey);
            // Same scheme as GenerateId under its own value name, so the two sequences never
            // affect each other.
            var val = (int)rk.GetValue("HistoryCounterGenerateId", 1);
            val++;
            if (val == Int32.MaxValue)
            {
                val = 1;
            }
            rk.SetValue("HistoryCounterGenerateId", val);
            rk.Close();
            return val;
        }
    }
}
