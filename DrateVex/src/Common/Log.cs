/*
 * Appends diagnostic text to fixed files under \temp, opening and closing the file on each call so
 * every write reaches disk at once. Debug and Performance write the message as given; Exception
 * writes a delimited block. PTimer accepts constructor, Take and Stop calls without doing
 * anything, and its ToString returns an empty string.
 */
using System;
using System.IO;

namespace DrateVex.Common
{
    /// <summary>
    /// 日志静态工具
    /// </summary>
    class Log
    {
        /// <summary>
        /// 调试日志
        /// </summary>
        /// <param name="msg"></param>
        internal static void Debug(string msg)
        {
            // AppendText creates the file if it is missing, but the \temp folder must already
            // exist.
            using (System.IO.StreamWriter log = System.IO.File.AppendText(@"\temp\allog.txt"))
            {
                log.WriteLine(msg);
                log.Flush();
            }
        }

        /// <summary>
        /// 信息日志
        /// </summary>
        /// <param name="msg"></param>
        internal static void Performance(string msg)
        {
            using (System.IO.StreamWriter log = System.IO.File.AppendText(@"\temp\al_p_log.txt"))
            {
                log.WriteLine(msg);
                log.Flush();
            }
        }

        /// <summary>
        /// 异常日志
        /// </summary>
        /// <param name="e"></param>
        internal static void Exception(System.Exception e)
        {
            using (System.IO.StreamWriter log = System.IO.File.AppendText(@"\temp\except.txt"))
            {
                log.WriteLine(">>>> EXCEPTION ");
                // Only the time of day is written, not the date.
                log.WriteLine("Time:" + DateTime.Now.ToLongTimeString());
                log.WriteLine("Type:" + e.GetType().Name);
                log.WriteLine("Mesg:" + e.Message);
                // Only one level of inner exception is recorded; deeper nesting is not walked.
                if (e.InnerException != null)
                {
                    log.WriteLine("Inner Exception Type:" + e.InnerException.GetType().Name);
                    log.WriteLine("Inner Exception Mesg:" + e.InnerException.Message);
                }
                else
                {
                    log.WriteLine("No Inner Exception!");
                }
                log.WriteLine("StackTrace:");
                log.WriteLine(e.StackTrace);
                log.WriteLine("");
                log.WriteLine("<<<< END");
                log.Flush();
            }
        }
    }


    public class PTimer
    {
        public PTimer(object o, string s)
        {
        }
        public override string ToString()
        {
            return "";
        }

        public void Take(double d)
        {
        }
        public void Stop()
        {
        }
    }
}
