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
    internal class IconsFormMain {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal IconsFormMain() {
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if ((resourceMan == null))
                {
                    ResourceManager temp = new ResourceManager("LanbeVio.IconsFormMain", typeof(IconsFormMain).Assembly);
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

        internal static Bitmap Channel_16x16 {
            get {
                object obj = ResourceManager.GetObject("Channel_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Channel_Error_16x16 {
            get {
                object obj = ResourceManager.GetObject("Channel_Error_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Channel_License_16x16 {
            get {
                object obj = ResourceManager.GetObject("Channel_License_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap DataBlock_16x16 {
            get {
                object obj = ResourceManager.GetObject("DataBlock_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap DataBlock_Error_16x16 {
            get {
                object obj = ResourceManager.GetObject("DataBlock_Error_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap DataBlock_Information_16x16 {
            get {
                object obj = ResourceManager.GetObject("DataBlock_Information_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap DataBlock_OK_16x16 {
            get {
                object obj = ResourceManager.GetObject("DataBlock_OK_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Device_16x16 {
            get {
                object obj = ResourceManager.GetObject("Device_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Device_Error_16x16 {
            get {
                object obj = ResourceManager.GetObject("Device_Error_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Device_Warning_16x16 {
            get {
                object obj = ResourceManager.GetObject("Device_Warning_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Driver_16x16 {
            get {
                object obj = ResourceManager.GetObject("Driver_16x16", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Error {
            get {
                object obj = ResourceManager.GetObject("Error", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Info {
            get {
                object obj = ResourceManager.GetObject("Info", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Pause {
            get {
                object obj = ResourceManager.GetObject("Pause", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Play {
            get {
                object obj = ResourceManager.GetObject("Play", resourceCulture);
                return ((Bitmap)(obj));
            }
        }

        internal static Bitmap Srv_Debug1 {
            get {
                object obj = ResourceManager.GetObject("Srv_Debug1", resourceCulture);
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
