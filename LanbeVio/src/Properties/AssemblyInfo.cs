using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("S7ADIDW")]
[assembly: AssemblyDescription("S7A driver configuration")]
[assembly: AssemblyProduct("S7ADIDW")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
