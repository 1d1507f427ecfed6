/*
 * Finds the update location from the first URL= line of the Application Update.url file in the
 * assembly's directory. GetInfo downloads the text file at that location with .info appended and
 * parses it into application name, version, updated field and free-text history. DownloadTo
 * streams the update itself to a local file, and prefers the UpdateUrl setting over the .url file
 * when one is set. The Uri property re-reads the .url file on every access, so GetInfo and
 * DownloadTo each read it again. Download failures are logged, then rethrown as an exception that
 * carries a short message plus the inner message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using DrateVex.Config;

namespace DrateVex.Common
{
    class ProgramUpdateInfo
    {
        /// <summary>
        /// Each info-file line that is not a recognised key is appended here, followed by CRLF; it
        /// stays null when there are no such lines.
        /// </summary>
        internal string History { get; private set; }
        internal string Updated { get; private set; }
        internal string Version { get; private set; }
        internal string AppName { get; private set; }

        /// <summary>
        /// Not cached: every read opens and scans the .url file again.
        /// </summary>
        internal static string Uri
        {
            get
            {
                return LoadUriFromApplicationUpdateFile();
            }
        }

        /// <summary>
        /// Private, so instances come only from GetInfo, which fills and validates the properties.
        /// </summary>
        private ProgramUpdateInfo()    
        {
        }

        private static string LoadUriFromApplicationUpdateFile()
        {
            var asmpath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            var dir = Path.GetDirectoryName(asmpath);
            var filename = dir + "\\Application Update.url";
            var rdr = File.OpenText(filename);
            while (!rdr.EndOfStream)
            {
                var l = rdr.ReadLine();
                // The first line starting with URL= wins and the rest of the file is not read; the
                // value is the remainder of the line, trimmed after Substring(4).
                if (l.StartsWith("URL="))
                {
                    string url = l.Substring(4).Trim();
                    rdr.Close();
                    return url;
                }
            }
            rdr.Close();
            // Reached only when no line starts with the exact, case-sensitive prefix URL=.
            throw new Exception("Unable to retrieve update URL!");
        }

        internal static ProgramUpdateInfo GetInfo()
        {
            var info = new ProgramUpdateInfo();
            // The info file sits at the update address with .info appended.
            var data = DownloadFileInfo(Uri + ".info");
            foreach (var l in data)
            {
                // Each of the three prefixes is 8 characters long, hence Substring(8); for example
                // "VERSION= 2.1 " yields "2.1". If a key repeats, its last value is kept.
                if (l.StartsWith("APPNAME="))
                {
                    info.AppName = l.Substring(8).Trim();
                    continue;
                }
                if (l.StartsWith("VERSION="))
                {
                    info.Version = l.Substring(8).Trim();
                    continue;
                }
                if (l.StartsWith("UPDATED="))
                {
                    info.Updated = l.Substring(8).Trim();
                    continue;
                }
                // Null concatenated with a string acts as an empty string, so the first history
                // line needs no special case.
                info.History = info.History + l + "\r\n";
            }

            // All three keys are mandatory; History may remain null.
            if (string.IsNullOrEmpty(info.AppName))
            {
                throw new Exception("Information file is missing application name!");
            }
            if (string.IsNullOrEmpty(info.Version))
            {
                throw new Exception("Information file is missing version number!");
            }
            if (string.IsNullOrEmpty(info.Updated))
            {
                throw new Exception("Information file is missing updated field!");
            }

            return info;
        }

        private static IEnumerable<String> DownloadFileInfo(string url)
        {
            // Built outside the try, so a malformed address throws directly from here without
            // being logged.
            var urlToData = new Uri(url);
            StreamReader reader = null;
            var sl = new List<string>();
            try
            {
                //Invoke the System.Net.WebRequest.Create method to request a Uri object.
                var webRequest = WebRequest.Create(urlToData);
                var webResponse = webRequest.GetResponse();
                reader = new StreamReader(webResponse.GetResponseStream());

                // The whole response is read into memory line by line before the method returns.
                while (!reader.EndOfStream)
                {
                    sl.Add(reader.ReadLine());
                }
                reader.Close();
                
                return sl;
            }
            catch (Exception exception)
            {
                // reader is still null if the failure came before the response stream was wrapped.
                if (reader != null)
                {
                    reader.Close();
                }
                Log.Exception(exception);
                throw new Exception("Unable to download file info!\n" + exception.Message);
            }
        }

        internal void DownloadTo(string localFile)
        {
            // Uri is evaluated first, so the .url file must exist even when the setting below
            // replaces the address.
            var urlToData = new Uri(Uri);
            var cfgUrl = ProgramSettings.Instance.UpdateUrl;
            // A null, empty or whitespace-only setting keeps the address from the .url file.
            if (cfgUrl != null && cfgUrl.Trim() != "")
            {
                try
                {
                    urlToData = new Uri(cfgUrl);
                }
                catch (Exception ex)
                {
                    throw new Exception("Invalid url specified in configuration file!\n" + ex.Message);
                }
            }

            Stream stream = null;
            FileStream fs = null;
            try
            {
                //Invoke the System.Net.WebRequest.Create method to request a Uri object.
                var webRequest = WebRequest.Create(urlToData);
                var webResponse = webRequest.GetResponse();
                stream = webResponse.GetResponseStream();

                // Copies in chunks of up to 100000 bytes; a Read that returns 0 marks the end of
                // the response.
                var data = new Byte[100000];
                // FileMode.Create overwrites any existing file at localFile.
                fs = new FileStream(localFile, FileMode.Create, FileAccess.Write);
                while (true)
                {
                    int bytes = stream.Read(data, 0, data.Length);
                    if (bytes == 0)
                    {
                        break;
                    }
                    fs.Write(data, 0, bytes);
                }
                stream.Close();
                fs.Close();
            }
            catch (Exception exception)
            {
                // Either stream may still be null, depending on where the failure happened.
                if (fs != null)
                {
                    fs.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                Log.Exception(exception);
                throw new Exception("Unable to download file!\n" + exception.Message);
            }
        }
    }
}
