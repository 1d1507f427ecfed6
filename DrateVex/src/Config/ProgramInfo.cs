using System;
using System.IO;
using DrateVex.Device;
using Microsoft.Win32;

namespace DrateVex.Config
{
    class ProgramInfo
    {
        internal const string RegKeyLocation = @"SOFTWARE\ASP\DrateVex";
        internal const string Id = "OSTENDO3";
        internal Version Version { get; private set; }
        internal string Name { get; private set; }
        internal string Copyright { get; private set; }
        internal string Updated { get; private set; }
        internal string Company { get; private set; }
        internal string Guid { get; private set; }
        internal string Product { get; private set; }

        internal static string BaseDirectory
        {
            get
            {
                // Every data-file path below is built on this folder.
                return DeviceInfo.DataPath + @"\DrateVex";
            }
        }

        internal string IniFile   => BaseDirectory + @"\program.ini";
        internal string LogFile   => BaseDirectory + @"\program.log";
        internal string EmployeeFile => BaseDirectory + @"\employee.xml";
        internal string PickingFileOld => BaseDirectory + @"\picks.xml";
        internal string UserFile => BaseDirectory + @"\cuser.xml";
        internal string LocationsFile => BaseDirectory + @"\locations.xml";

        /// <summary>
        /// CodeBase is a URI string rather than a plain path; the constructor converts it with
        /// Uri.LocalPath before use.
        /// </summary>
        internal static string ExeFileName => System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;  // get name and full path
        
        /// <summary>
        /// Attribute.GetCustomAttribute returns null when the attribute is absent, so the
        /// constructor's property reads would then throw.
        /// </summary>
        private T GetAttribute<T>(System.Reflection.Assembly a) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(a, typeof(T));
        }

        internal ProgramInfo()
        {
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            Name = GetAttribute<System.Reflection.AssemblyTitleAttribute>(asm).Title;
            Company = GetAttribute<System.Reflection.AssemblyCompanyAttribute>(asm).Company;
            Product = GetAttribute<System.Reflection.AssemblyProductAttribute>(asm).Product;
            Copyright = GetAttribute<System.Reflection.AssemblyCopyrightAttribute>(asm).Copyright;
            Guid = GetAttribute<System.Runtime.InteropServices.GuidAttribute>(asm).Value;
            Version = asm.GetName().Version;
            // The last write time of the executable file, formatted as two-digit day, abbreviated
            // month and four-digit year.
            Updated = new FileInfo(new Uri(ExeFileName).LocalPath).LastWriteTime.ToString("dd MMM yyyy");
        }

        internal RegistryKey GetKey()
        {
            // CreateSubKey opens the key if it exists and creates it otherwise; the caller is
            // responsible for closing the returned key.
            return Registry.CurrentUser.CreateSubKey(RegKeyLocation);
        }

    }
}
