using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("DrateVex")]
[assembly: AssemblyDescription("Warehouse handheld client")]
[assembly: AssemblyCompany("DrateVex")]
[assembly: AssemblyProduct("DrateVex")]
[assembly: AssemblyCopyright("Copyright © DrateVex")]
[assembly: ComVisible(false)]
[assembly: Guid("6f1f3c0e-58a4-4c1e-9d0b-2b7d1e4a9c11")]
[assembly: AssemblyVersion("3.0.0.0")]
[assembly: AssemblyFileVersion("3.0.0.0")]
[assembly: InternalsVisibleTo("DrateVex.Tests")]
[assembly: InternalsVisibleTo("DrateVexServer")]
