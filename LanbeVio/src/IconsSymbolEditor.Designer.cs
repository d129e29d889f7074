namespace LanbeVio
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;


    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    internal class IconsSymbolEditor {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal IconsSymbolEditor() {
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if ((resourceMan == null))
                {
                    ResourceManager temp = new ResourceManager("LanbeVio.IconsSymbolEditor", typeof(IconsSymbolEditor).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static Bitmap Append_24x24 {
            get {
                object obj = ResourceManager.GetObject("Append_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Delete_24x24 {
            get {
                object obj = ResourceManager.GetObject("Delete_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Duplicate_24x24 {
            get {
                object obj = ResourceManager.GetObject("Duplicate_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Insert_above_24x24 {
            get {
                object obj = ResourceManager.GetObject("Insert_above_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Insert_below_24x24 {
            get {
                object obj = ResourceManager.GetObject("Insert_below_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap List_Copy_24x24 {
            get {
                object obj = ResourceManager.GetObject("List_Copy_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap List_Cut_24x24 {
            get {
                object obj = ResourceManager.GetObject("List_Cut_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap List_Paste_24x24 {
            get {
                object obj = ResourceManager.GetObject("List_Paste_24x24", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap OK {
            get {
                object obj = ResourceManager.GetObject("OK", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Warning {
            get {
                object obj = ResourceManager.GetObject("Warning", resourceCulture);
                return ((Bitmap)(obj));
            }
        }
    }
}
