// Stand-in for the OPC UA stack base library: tracing to a log file (TraceBase, TraceModuleInfo).
using System;
using System.Globalization;
using System.IO;

namespace NormeTra.UaBase
{
    /// <summary>Names a trace module; its static members trace under the generic module name.</summary>
    public class TraceModuleInfo
    {
        public string Name { get; set; } = "NormeTra";

        public static bool IncludeError => TraceLog.Includes(UaSchema.TraceLevel.Error);
        public static bool IncludeWarning => TraceLog.Includes(UaSchema.TraceLevel.Warning);
        public static bool IncludeInfo => TraceLog.Includes(UaSchema.TraceLevel.Info);
        public static bool IncludeInterfaceCall => TraceLog.Includes(UaSchema.TraceLevel.InterfaceCall);
        public static bool IncludeProgramFlow => TraceLog.Includes(UaSchema.TraceLevel.ProgramFlow);
        public static bool IncludeData => TraceLog.Includes(UaSchema.TraceLevel.Data);

        public static void Error(string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.Error, null, format, args);
        public static void Error(Exception e, string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.Error, e, format, args);
        public static void Error(StatusCode error) => TraceLog.Write(null, UaSchema.TraceLevel.Error, null, error.ToString());
        public static void Warning(string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.Warning, null, format, args);
        public static void Warning(Exception e, string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.Warning, e, format, args);
        public static void Info(string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.Info, null, format, args);
        public static void InterfaceCall(string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.InterfaceCall, null, format, args);
        public static void ProgramFlow(string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.ProgramFlow, null, format, args);
        public static void Data(string format, params object[] args) => TraceLog.Write(null, UaSchema.TraceLevel.Data, null, format, args);
    }

    /// <summary>Traces under the module named by T.</summary>
    public class TraceBase<T> where T : TraceModuleInfo, new()
    {
        private static readonly string s_module = new T().Name;

        public static bool IncludeError => TraceLog.Includes(UaSchema.TraceLevel.Error);
        public static bool IncludeWarning => TraceLog.Includes(UaSchema.TraceLevel.Warning);
        public static bool IncludeInfo => TraceLog.Includes(UaSchema.TraceLevel.Info);
        public static bool IncludeInterfaceCall => TraceLog.Includes(UaSchema.TraceLevel.InterfaceCall);
        public static bool IncludeProgramFlow => TraceLog.Includes(UaSchema.TraceLevel.ProgramFlow);
        public static bool IncludeData => TraceLog.Includes(UaSchema.TraceLevel.Data);

        public static void Error(string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.Error, null, format, args);
        public static void Error(Exception e, string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.Error, e, format, args);
        public static void Warning(string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.Warning, null, format, args);
        public static void Warning(Exception e, string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.Warning, e, format, args);
        public static void Info(string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.Info, null, format, args);
        public static void InterfaceCall(string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.InterfaceCall, null, format, args);
        public static void ProgramFlow(string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.ProgramFlow, null, format, args);
        public static void Data(string format, params object[] args) => TraceLog.Write(s_module, UaSchema.TraceLevel.Data, null, format, args);

        public static void ApplyGlobalSettings(UaSchema.TraceSettings settings) => TraceLog.Apply(settings);
    }

    /// <summary>Traces under the generic module name; applies the global trace settings.</summary>
    public class TraceBase : TraceBase<TraceModuleInfo>
    {
    }

    /// <summary>The trace sink shared by all modules: a text file named in the TraceSettings.</summary>
    public static class TraceLog
    {
        private static readonly object s_lock = new object();
        private static bool s_enabled;
        private static UaSchema.TraceLevel s_level = UaSchema.TraceLevel.Error;
        private static string s_file;
        private static int s_maxEntries = 100000;
        private static int s_entries;

        public static void Apply(UaSchema.TraceSettings settings)
        {
            if (settings == null) return;
            lock (s_lock)
            {
                s_enabled = settings.MasterTraceEnabled;
                s_level = settings.DefaultTraceLevel;
                s_file = String.IsNullOrEmpty(settings.TraceFile) ? null : Environment.ExpandEnvironmentVariables(settings.TraceFile);
                s_maxEntries = settings.MaxEntriesPerLog > 0 ? (int)Math.Min(settings.MaxEntriesPerLog, int.MaxValue) : 100000;
                s_entries = 0;
            }
        }

        public static bool Includes(UaSchema.TraceLevel level) => s_enabled && s_level != UaSchema.TraceLevel.None && level <= s_level;

        public static void Write(string module, UaSchema.TraceLevel level, Exception e, string format, params object[] args)
        {
            if (!Includes(level) || s_file == null) return;
            string text;
            try { text = args == null || args.Length == 0 ? format : String.Format(CultureInfo.InvariantCulture, format, args); }
            catch (FormatException) { text = format; }
            if (e != null) text += " " + e.GetType().Name + ": " + e.Message;
            string line = String.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}", DateTime.UtcNow, level, module ?? "NormeTra", text);
            lock (s_lock)
            {
                try
                {
                    string folder = Path.GetDirectoryName(Path.GetFullPath(s_file));
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    if (++s_entries > s_maxEntries) { File.WriteAllText(s_file, String.Empty); s_entries = 1; }
                    File.AppendAllText(s_file, line + Environment.NewLine);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }
    }
}
