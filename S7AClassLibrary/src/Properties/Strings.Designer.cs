namespace S7AClassLibrary.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("S7AClassLibrary.Properties.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ConnTypeTCPNum_OP {
            get { return ResourceManager.GetString("ConnTypeTCPNum_OP", resourceCulture); }
        }

        internal static string ConnTypeTCPNum_OT {
            get { return ResourceManager.GetString("ConnTypeTCPNum_OT", resourceCulture); }
        }

        internal static string ConnTypeTCPNum_PG {
            get { return ResourceManager.GetString("ConnTypeTCPNum_PG", resourceCulture); }
        }

        internal static string PCCPConnTypeNum_OT {
            get { return ResourceManager.GetString("PCCPConnTypeNum_OT", resourceCulture); }
        }

        internal static string PrimaryPLCTypeFlags_S7_AUTO_TIA {
            get { return ResourceManager.GetString("PrimaryPLCTypeFlags_S7_AUTO_TIA", resourceCulture); }
        }

        internal static string SymbolSourceTCPNum_PLC_Online {
            get { return ResourceManager.GetString("SymbolSourceTCPNum_PLC_Online", resourceCulture); }
        }

        internal static string SymbolSourceTCPNum_S7A_ConfigFile {
            get { return ResourceManager.GetString("SymbolSourceTCPNum_S7A_ConfigFile", resourceCulture); }
        }

        internal static string SymbolSourceTCPNum_TIA_ProjectFile {
            get { return ResourceManager.GetString("SymbolSourceTCPNum_TIA_ProjectFile", resourceCulture); }
        }
    }
}
