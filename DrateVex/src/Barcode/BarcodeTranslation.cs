/*
 * Turns a raw scan into the code the program uses, with the method chosen by the
 * BarcodeTranslation setting: strip group separators (0x1D), apply a regex rule table, or use one
 * of two fixed splitting schemes. BarcodeTranslation.Translate is the entry point. It clears the
 * shared static result fields, records the raw scan and then delegates. Because the fields are
 * static, results stay readable until the next Translate or Reset, and ZalvoTorBarcodeTransaltion
 * writes Barcode and Serial back into them.
 */
using System;
using System.Text;
using DrateVex.Config;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DrateVex.Barcode
{
    /// <summary>
    /// 扫描处理
    /// </summary>
    class BarcodeTranslation
    {
        /// <summary>
        /// 解析结果：条码
        /// </summary>
        internal static string Barcode;
        /// <summary>
        /// 解析结果：序列号
        /// </summary>
        internal static string Serial;
        /// <summary>
        /// 解析结果：单位
        /// </summary>
        internal static string UoM;
        /// <summary>
        /// 解析结果：数量
        /// </summary>
        internal static string Qty;
        /// <summary>
        /// 解析结果：批次
        /// </summary>
        internal static string Batch;
        /// <summary>
        /// 解析结果:有效期
        /// </summary>
        internal static string Expiry;
        /// <summary>
        /// 解析结果：复位
        /// </summary>
        public static void Reset()
        {
            // Clears every result so values from an earlier scan never carry into the next one.
            Barcode = null;
            Serial = null;
            UoM = null;
            Qty = null;
            Batch = null;
            Expiry = null;
        }

        internal static string Translate(string barcode, string symbology)
        {
            Reset();
            // Holds the raw scan, separators included; the ZalvoTor scheme replaces it with the
            // shortened code.
            Barcode = barcode;
            // Only modes 0, 1, 2 and 4 are handled; any other value, including 3, falls through
            // and the scan is returned unchanged.
            if (DrateVex.Config.ProgramSettings.Instance.BarcodeTranslation == 0)//直接传递条码
            {
                return barcode.Replace("\u001D", "");
            }
            else if (DrateVex.Config.ProgramSettings.Instance.BarcodeTranslation == 1)//采用替换表
            {
                return BarcodeHandlingRules.Translate(barcode, symbology);
            }
            else if (DrateVex.Config.ProgramSettings.Instance.BarcodeTranslation == 2)//采用 Valrotor 拆分
            {
                return ValrotorBarcodeTransaltion.Translate(barcode, symbology);
            }
            else if (DrateVex.Config.ProgramSettings.Instance.BarcodeTranslation == 4)//采用 ZalvoTor 条码转换
            {
                return ZalvoTorBarcodeTransaltion.Translate(barcode, symbology);
            }
            return barcode;//默认直接传递条码
        }
    }

    class ZalvoTorBarcodeTransaltion
    {
        internal static string Translate(string barcode, string symbology)
        {
            barcode = barcode.Trim();
            // 1-87-60^20140826003
            // $2_CN-De-167-1^20130730002
            // ^ is cherry red
            // _ is black
            if (barcode.LastIndexOf("^") != -1)//2013-09-09増加
            {
                // Everything before the last '^' is the code and the whole trimmed string becomes
                // Serial; '^' is tested before '_', so "$2_CN-De-167-1^20130730002" yields
                // "$2_CN-De-167-1".
                BarcodeTranslation.Barcode = barcode.Substring(0, barcode.LastIndexOf("^"));
                BarcodeTranslation.Serial = barcode;
                return BarcodeTranslation.Barcode;
            }
            if (barcode.LastIndexOf("_") != -1)
            {
                BarcodeTranslation.Barcode = barcode.Substring(0, barcode.LastIndexOf("_"));
                BarcodeTranslation.Serial = barcode;
                return BarcodeTranslation.Barcode;
            }

            // With no marker the trimmed scan is returned and Serial stays null.
            return barcode;
        }
    }

    class ValrotorBarcodeTransaltion
    {
        internal static string Translate(string barcode, string symbology)
        {
            //1.替换码制名称
            if (symbology == "j")
            {
                symbology = "Code 128";
            }
            // Symbology "I" also gets a leading separator so that it reaches the
            // separator-prefixed branches below.
            if (symbology == "I")
            {
                symbology = "Code 128";
                barcode = "\x001D" + barcode;
            }
            //2.截取条码序列
            //08010094710010-01 //29 01 0001 0079 4710 0105 CH 43
            //$20008010094710010 //1D 5D 35 35 48--30--30--30--38--31--30--30--39--34--37--31--30--30--31--30  CR(7D-30-42)
            // 01 0001 0079 4710 0101
            if (symbology == "Code 128" && barcode[0] == 0x001D &&
                barcode.IndexOf("01", StringComparison.Ordinal) == 1 &&
                barcode.Length >= 17)
            {
                // A separator followed by "01" keeps the 14 characters after "01", e.g.
                // "\x1D0108010094710010..." gives "08010094710010".
                barcode = barcode.Substring(3, 14);
            }
            //$251uABCD2000000087001010
            //$2             1D35
            //1u             3542
            //ABCD200000000871001010 0500006400  1416000318107

            //$20008010094710010 0510 00101 1704123101  1D 35 35 48 30 30 30 38 30 31 30 30 39 34 37 31 30 30 31 30  05  01 30 30 31 30 31  17 31 37 30 32 30 30  1D 35 42
            else if (symbology == "Code 128" && barcode[0] == 0x001D && barcode[1] == 0x001D &&
                barcode.IndexOf("01", StringComparison.Ordinal) == 2 &&
                barcode.Length >= 18)
            {
                // With two leading separators the same 14 characters start one position later, at
                // index 4.
                barcode = barcode.Substring(4, 14);
            }
            else if (symbology == "Code 128" && barcode[0] == 0x001D &&
                barcode.IndexOf("02", StringComparison.Ordinal) == 1 &&
                barcode.Length >= 10)
            {
                // Drops the separator and "02" and keeps the rest; codes starting with "001776015"
                // are cut to their first 7 characters.
                barcode = barcode.Substring(3);
                if (barcode.StartsWith("001776015"))
                {
                    barcode = barcode.Substring(0, 7);
                }
            }
            else if (symbology == "Code 128" && barcode.StartsWith("(02)"))
            {
                // Keeps the text after "(02)" up to the next '(' or to the end, e.g.
                // "(02)12345(37)10" gives "12345".
                var index = barcode.IndexOf('(', 4);
                if (index == -1)
                    barcode = barcode.Substring(4);
                else
                    barcode = barcode.Substring(4, index - 4);
            }
            else if (symbology == "Code 128" && barcode.StartsWith("00") && barcode.Length == 13)
            {
                barcode = barcode.Substring(0, 7);
            }
            else if (symbology == "Code 128")
            {
                // Any other Code 128 scan keeps only characters above 32, which drops spaces and
                // control characters such as separators.
                StringBuilder sb = new StringBuilder();
                foreach (char c in barcode)
                {
                    if (c > 32)
                    {
                        sb.Append(c);
                    }
                }
                barcode = sb.ToString();
            }
            barcode = barcode.Trim();
            return barcode;
        }
    }
    /// <summary>
    /// 使用替换表来翻译条码
    /// </summary>
    class BarcodeHandlingRules
    {
        /// <summary>
        /// Strips separators, then applies the first rule whose symbology equals the scan's or is
        /// empty and whose pattern matches; Regex.Replace rewrites every match. Later rules are
        /// ignored, and with no match the stripped code is returned. E.g. Match "^0+" with Replace
        /// "" turns "00123" into "123".
        /// </summary>
        internal static string Translate(string barcode, string symbology)
        {
            barcode = barcode.Replace("\x001D", "");
            foreach (var rule in ProgramSettings.Instance.BarcodeHandlingRules)
            {
                if (rule.Symbology == symbology || rule.Symbology == "")
                {
                    if (Regex.IsMatch(barcode, rule.Match))
                    {
                        return Regex.Replace(barcode, rule.Match, rule.Replace);
                    }
                }
            }
            return barcode;
        }
    }
}
