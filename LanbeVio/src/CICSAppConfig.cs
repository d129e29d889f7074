/*
 * Holds the application's window, logging, service-flag, port and language settings in private
 * fields. ReadAppConfig loads them from the appSettings section of the executable's configuration,
 * and WriteAppConfig saves them back. The default constructor fills fixed start values, the copy
 * constructor duplicates another instance field by field, and SetAllValuesZero blanks them.
 * ReadAppConfig falls back to defaults for missing or unparseable numbers. WriteAppConfig passes
 * each value it stores through WriteSetting, then saves and refreshes the cached section so later
 * reads see the new values. A failure in either method is kept in lastException and reported as a
 * false return.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace LanbeVio
{
    /// <summary>
    /// Offers INotifyPropertyChanged through the PropertyChanged event and OnPropertyChanged, but
    /// the property setters shown here assign their fields directly without raising the event.
    /// </summary>
    public class CICSAppConfig : System.ComponentModel.INotifyPropertyChanged, ISharedSettings
    {
        public System.Exception LastException { get => lastException; }
        /// <summary>
        /// Set by ReadAppConfig or WriteAppConfig when they fail. A later successful call does not
        /// clear it, so it may still describe an older failure.
        /// </summary>
        protected System.Exception lastException = null;

        /// <summary>
        /// Changed only through the constructors, the properties and SetAllValuesZero. Neither
        /// ReadAppConfig nor WriteAppConfig reads or stores these two values.
        /// </summary>
        private string pandf_startupConfigPath, pandf_startupConfigFile;


        #region App-Config Parameter

        // Fenster-Parameter
        private int mainWindowWidth;
        private int mainWindowHeight;
        private bool startFullscreen;

        /// <summary>
        /// Service Mode
        /// </summary>
        [Flags]
        public enum EServiceFlags : uint { none = 0, showSymTableLinking = 1 << 0 };
        /// <summary>
        /// A bit mask. ReadAppConfig parses it from a decimal integer, so the text "1" gives
        /// showSymTableLinking, and WriteAppConfig writes the numeric value back.
        /// </summary>
        private EServiceFlags serviceFlags;


        // Config-Parameter FP: DEBUG-Level
        private string fp_debug;
        // Config-Parameter FP: DEBUG-Nachrichten OPC-Schnittstelle
        private string fp_debugOPC;
        // Config-Parameter FP: FEHLER-Level
        private string fp_fehler;
        // Config-Parameter FP: INFORMATION-Level
        private string fp_information;
        // Config-Parameter FP: WARNUNG-Level
        private string fp_warnung;
        // Config-Parameter GP: Maximale Anzahl von Zeilen
        private int gp_view_maxlines;
        // Config-Parameter GP: Logdateipfad
        private string gp_logpath;
        // Config-Parameter GP: Logging
        private string gp_log;
        // Config-Parameter GP: Debugmode
        private string gp_debugmode;
        // Config-Parameter GP: Options PW
        private string gp_options_pw;
        // Automatischer Logout (Sekunden)
        private int gp_auto_logout_sekunden;
        // Config-Parameter GP: Reserve
        private string gp_res_2, gp_res_3, gp_res_4, gp_res_5;
        // Config-Parameter GP: Reserve, nicht im app.config enthalten.
        private string gp_res_6;

        // Port des OPCUA-Servers
        private ushort opcUASrv_Port;

        // LDSServerPort
        private ushort lds_Port;

        // Programmsprache
        private string language;

        #endregion

        #region Default-Werte
        /// <summary>
        /// Key names in appSettings. ReadAppConfig and WriteAppConfig must use the same constant
        /// for a value to round-trip through the file.
        /// </summary>
        private const string PN_MainWindowWidth = "WindowWidth";
        private const string PN_MainWindowHeight = "WindowHeight";
        private const string PN_StartFullscreen = "StartFullscreen";

        private const string PN_ServiceFlags = "ServiceFlags";

        private const string PN_FP_Debug = "FP_Debug";
        private const string PN_FP_DebugOPC = "FP_DebugOPC";
        private const string PN_FP_Fehler = "FP_Error";
        private const string PN_FP_Information = "FP_Information";
        private const string PN_FP_Warnung = "FP_Warning";
        private const string PN_GP_View_MaxLines = "GP_View_MaxLines";
        private const string PN_GP_LogPath = "GP_LogPath";
        private const string PN_GP_Log = "GP_Log";
        private const string PN_GP_DebugMode = "GP_DebugMode";
        private const string PN_GP_Options_PW = "GP_Options_PW";
        private const string PN_GP_AutoLogoutSekunden = "GP_AutoLogoutSekunden";
        private const string PN_GP_Res_2 = "GP_Res_2";
        private const string PN_GP_Res_3 = "GP_Res_3";
        private const string PN_GP_Res_4 = "GP_Res_4";
        private const string PN_GP_Res_5 = "GP_Res_5";
        private const string PN_GP_Res_6 = "GP_Res_6";
        private const string OPCUASRV_PORT = "OPCUASrv_Port";
        private const string LDS_PORT = "LDS_Port";
        private const string LANGUAGE = "Language";

        /// <summary>
        /// Fallbacks that ReadAppConfig uses when a key is absent or its text is not a valid
        /// integer.
        /// </summary>
        private const int MAIN_WINDOW_WIDTH_DEFAULT = 1100;
        private const int MAIN_WINDOW_HEIGHT_DEFAULT = 1300;
        private const int GP_VIEW_MAX_LINES_DEFAULT = 1000;

        private const string LANGUAGE_DEFAULT = "en-US";

        private const string GP_DEBUGMODE_DEFAULT = "FALSE";
        #endregion

        #region CTOR
        /// <summary>
        /// Start values before ReadAppConfig runs. The width uses its default of 1100, but the
        /// height is set to 1200, not to MAIN_WINDOW_HEIGHT_DEFAULT (1300). All strings are empty.
        /// The auto-logout seconds and both ports stay 0, and language stays null.
        /// </summary>
        public CICSAppConfig()
        {
            pandf_startupConfigPath = "";
            pandf_startupConfigFile = "";
            mainWindowWidth = MAIN_WINDOW_WIDTH_DEFAULT; mainWindowHeight = 1200; startFullscreen = false;
            serviceFlags = EServiceFlags.none;
            fp_debug = ""; fp_debugOPC = ""; fp_fehler = ""; fp_information = "";
            fp_warnung = "";
            gp_view_maxlines = GP_VIEW_MAX_LINES_DEFAULT; gp_logpath = ""; gp_log = "";
            gp_debugmode = "";
            gp_options_pw = "";
            gp_res_2 = ""; gp_res_3 = ""; gp_res_4 = ""; gp_res_5 = ""; gp_res_6 = "";
        }

        /// <summary>
        /// Field-by-field copy. String references are shared, which cannot affect the source
        /// because strings are immutable. lastException, the suppress flag and PropertyChanged
        /// subscribers are not carried over.
        /// </summary>
        public CICSAppConfig(CICSAppConfig srcConfig)
        {
            pandf_startupConfigPath = srcConfig.pandf_startupConfigPath;
            pandf_startupConfigFile = srcConfig.pandf_startupConfigFile;
            mainWindowWidth = srcConfig.mainWindowWidth; mainWindowHeight = srcConfig.mainWindowHeight; startFullscreen = srcConfig.startFullscreen;
            serviceFlags = srcConfig.serviceFlags;
            fp_debug = srcConfig.fp_debug; fp_debugOPC = srcConfig.fp_debugOPC; fp_fehler = srcConfig.fp_fehler; fp_information = srcConfig.fp_information;
            fp_warnung = srcConfig.fp_warnung;
            gp_view_maxlines = srcConfig.gp_view_maxlines; gp_logpath = srcConfig.gp_logpath; gp_log = srcConfig.gp_log;
            gp_debugmode = srcConfig.gp_debugmode;
            gp_options_pw = srcConfig.gp_options_pw;
            gp_auto_logout_sekunden = srcConfig.gp_auto_logout_sekunden;
            gp_res_2 = srcConfig.gp_res_2; gp_res_3 = srcConfig.gp_res_3; gp_res_4 = srcConfig.gp_res_4; gp_res_5 = srcConfig.gp_res_5; gp_res_6 = srcConfig.gp_res_6;
            opcUASrv_Port = srcConfig.opcUASrv_Port; lds_Port = srcConfig.lds_Port;
            language = srcConfig.language;
        }
        #endregion

        #region PROPERTIES

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set to false by OnPropertyChanged on every call. It has no other use in this class.
        /// </summary>
        protected bool DummyEntry { get; set; }

        public string PandF_StartupConfigPath
        {
            get => pandf_startupConfigPath;
            set
            {
                pandf_startupConfigPath = value;
            }
        }

        public string PandF_StartupConfigFile
        {
            get => pandf_startupConfigFile;
            set
            {
                pandf_startupConfigFile = value;
            }
        }

        public int MainWindowWidth
        {
            get => mainWindowWidth;
            set
            {
                mainWindowWidth = value;
            }
        }

        public int MainWindowHeight
        {
            get => mainWindowHeight;
            set
            {
                mainWindowHeight = value;
            }
        }

        public bool StartFullscreen { 
            get => startFullscreen; 
            set { 
                startFullscreen = value; 
            } 
        }


        public EServiceFlags ServiceMode { 
            get => serviceFlags;
            set {
                serviceFlags = value;
            }
        }


        public string Fp_debug
        {
            get => fp_debug;
            set
            {
                fp_debug = value;
            }
        }

        public string Fp_debugOPC
        {
            get => fp_debugOPC;
            set
            {
                fp_debugOPC = value;
            }
        }

        public string Fp_fehler
        {
            get => fp_fehler;
            set
            {
                fp_fehler = value;
            }
        }

        public string Fp_information
        {
            get => fp_information;
            set
            {
                fp_information = value;
            }
        }

        public string Fp_warnung
        {
            get => fp_warnung;
            set
            {
                fp_warnung = value;
            }
        }

        public int Gp_View_Max_Lines
        {
            get => gp_view_maxlines;
            set
            {
                gp_view_maxlines = value;
            }
        }

        public string Gp_Logfile_Path
        {
            get => gp_logpath;
            set
            {
                gp_logpath = value;
            }
        }

        public string Gp_Log
        {
            get => gp_log;
            set
            {
                gp_log = value;
            }
        }

        public string Gp_Debug_Mode
        {
            get => gp_debugmode;
            set
            {
                gp_debugmode = value;
            }
        }

        public string Gp_Options_Password
        {
            get => gp_options_pw;
            set
            {
                gp_options_pw = value;
            }
        }

        /// <summary>
        /// ReadAppConfig fills this from GP_AutoLogoutSekunden, with 0 when the key is missing or
        /// invalid.
        /// </summary>
        public int Gp_Auto_Logout_Sekunden
        {
            get => gp_auto_logout_sekunden;
            set
            {
                gp_auto_logout_sekunden = value;
            }
        }

        public string Gp_Res_2
        {
            get => gp_res_2;
            set
            {
                gp_res_2 = value;
            }
        }

        public string Gp_Res_3
        {
            get => gp_res_3;
            set
            {
                gp_res_3 = value;
            }
        }
        public string Gp_Res_4
        {
            get => gp_res_4;
            set
            {
                gp_res_4 = value;
            }
        }

        public string Gp_Res_5
        {
            get => gp_res_5;
            set
            {
                gp_res_5 = value;
            }
        }

        /// <summary>
        /// ReadAppConfig reads this from the GP_Res_6 key; when the key is missing the value
        /// becomes null.
        /// </summary>
        public string Gp_Res_6
        {
            get => gp_res_6;
            set
            {
                gp_res_6 = value;
            }
        }


        /// <summary>
        /// Becomes 0 after ReadAppConfig when the key is absent, because Convert.ToUInt16(null)
        /// returns 0.
        /// </summary>
        public ushort OPCUASrv_Port { 
            get => opcUASrv_Port; 
            set {
                opcUASrv_Port = value;
            }
        }

        public ushort LDS_Port
        {
            get => lds_Port;
            set
            {
                lds_Port = value;
            }
        }

        /// <summary>
        /// ReadAppConfig sets this to "en-US" when the key is absent or empty.
        /// </summary>
        public string Language { get => language; set => language = value; }

        /// <summary>
        /// When true, OnPropertyChanged skips raising PropertyChanged. The property is write-only,
        /// so callers cannot read the current state.
        /// </summary>
        private bool suppressCallOfPropertyChanged = false;
        public bool SuppressCallOfPropertyChanged { set => suppressCallOfPropertyChanged = value; }

        #endregion

        #region Methoden
        /// <summary>
        /// Resets numbers to 0 and strings to empty, unlike the constructor's defaults. Ports,
        /// language and lastException are left as they are, and no PropertyChanged event is raised.
        /// </summary>
        public virtual void SetAllValuesZero()
        {
            pandf_startupConfigPath = "";
            pandf_startupConfigFile = "";
            mainWindowWidth = 0; mainWindowHeight = 0; startFullscreen = false;
            serviceFlags = EServiceFlags.none;
            fp_debug = ""; fp_debugOPC = ""; fp_fehler = ""; fp_information = ""; fp_warnung = "";
            gp_view_maxlines = 0; gp_logpath = ""; gp_log = ""; gp_debugmode = "";
            gp_options_pw = "";
            gp_auto_logout_sekunden = 0;
            gp_res_2 = ""; gp_res_3 = ""; gp_res_4 = ""; gp_res_5 = ""; gp_res_6 = "";
        }

        /// <summary>
        /// Lesen der Werte aus dem app.config
        /// </summary>
        public virtual bool ReadAppConfig()
        {
            bool result = true;
            try
            {
                // Each numeric setting has its own try, so a bad value falls back to its default
                // without stopping the rest. For example, WindowWidth="abc" throws FormatException
                // and yields 1100, and a missing key also yields 1100 through the null check.
                try { mainWindowWidth = ConfigurationManager.AppSettings[PN_MainWindowWidth] == null ? MAIN_WINDOW_WIDTH_DEFAULT : Convert.ToInt32(ConfigurationManager.AppSettings[PN_MainWindowWidth]); } catch (System.Exception) { mainWindowWidth = MAIN_WINDOW_WIDTH_DEFAULT; };
                try { mainWindowHeight = ConfigurationManager.AppSettings[PN_MainWindowHeight] == null ? MAIN_WINDOW_HEIGHT_DEFAULT : Convert.ToInt32(ConfigurationManager.AppSettings[PN_MainWindowHeight]); } catch (System.Exception) { mainWindowHeight = MAIN_WINDOW_HEIGHT_DEFAULT; }
                // Only the exact text "1" turns fullscreen on; "true", "yes" or " 1" all give
                // false.
                try { startFullscreen = ConfigurationManager.AppSettings[PN_StartFullscreen] != null && ConfigurationManager.AppSettings[PN_StartFullscreen] == "1"; } catch (System.Exception) { startFullscreen = false; };
                try { serviceFlags = ConfigurationManager.AppSettings[PN_ServiceFlags] == null ? 0 : (EServiceFlags)Convert.ToInt32(ConfigurationManager.AppSettings[PN_ServiceFlags]); } catch (System.Exception) { serviceFlags = EServiceFlags.none; };
                // Plain string settings are taken as read. A missing key yields null rather than
                // an empty string, so users of these properties can see null.
                fp_debug = ConfigurationManager.AppSettings[PN_FP_Debug];
                fp_debugOPC = ConfigurationManager.AppSettings[PN_FP_DebugOPC];
                fp_fehler = ConfigurationManager.AppSettings[PN_FP_Fehler];
                fp_information = ConfigurationManager.AppSettings[PN_FP_Information];
                fp_warnung = ConfigurationManager.AppSettings[PN_FP_Warnung];
                // Same pattern as the window size: a missing or non-numeric value gives 1000.
                try { gp_view_maxlines = ConfigurationManager.AppSettings[PN_GP_View_MaxLines] == null ? GP_VIEW_MAX_LINES_DEFAULT : Convert.ToInt32(ConfigurationManager.AppSettings[PN_GP_View_MaxLines]); } catch (System.Exception) { gp_view_maxlines = GP_VIEW_MAX_LINES_DEFAULT; };
                gp_logpath = ConfigurationManager.AppSettings[PN_GP_LogPath];
                gp_log = ConfigurationManager.AppSettings[PN_GP_Log];
                gp_options_pw = ConfigurationManager.AppSettings[PN_GP_Options_PW];
                try { gp_auto_logout_sekunden = ConfigurationManager.AppSettings[PN_GP_AutoLogoutSekunden] == null ? 0 : Convert.ToInt32(ConfigurationManager.AppSettings[PN_GP_AutoLogoutSekunden]); } catch (System.Exception) { gp_auto_logout_sekunden = 0; };
                gp_res_2 = ConfigurationManager.AppSettings[PN_GP_Res_2];
                gp_res_3 = ConfigurationManager.AppSettings[PN_GP_Res_3];
                gp_res_4 = ConfigurationManager.AppSettings[PN_GP_Res_4];
                gp_res_5 = ConfigurationManager.AppSettings[PN_GP_Res_5];
                gp_res_6 = ConfigurationManager.AppSettings[PN_GP_Res_6];

                // The ports have no inner try. A missing key gives 0, but text such as "abc" or a
                // number above 65535 throws and jumps to the outer catch. In that case
                // gp_debugmode and language below are not assigned during this call, and the
                // method returns false.
                opcUASrv_Port = Convert.ToUInt16(ConfigurationManager.AppSettings[OPCUASRV_PORT]);
                lds_Port = Convert.ToUInt16(ConfigurationManager.AppSettings[LDS_PORT]);

                // gp_debugmode holen. Wenn leer, auf "FALSE" setzen
                gp_debugmode = ConfigurationManager.AppSettings[PN_GP_DebugMode];
                if (String.IsNullOrEmpty(gp_debugmode))
                    gp_debugmode = GP_DEBUGMODE_DEFAULT;

                // Sprache holen
                language = ConfigurationManager.AppSettings[LANGUAGE];
                if(String.IsNullOrEmpty(language))
                    language = LANGUAGE_DEFAULT;

                result = true;
            }
            catch (Exception e)
            {
                // Passes a generic Error entry to CICSFormMain's log viewer, then keeps the
                // exception. Fields assigned before the failure keep their new values; nothing is
                // rolled back.
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true));
                lastException = e;
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Schreibt die Anwendungs-Config-Informationen in das app.config
        /// </summary>
        public virtual bool WriteAppConfig()
        {
            bool result = true;
            try
            {
                // Opens the configuration file of the running executable, not a per-user file.
                // Changes stay in this object until Save is called.
                Configuration appcfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Values are written as text in the formats ReadAppConfig parses.
                // GP_AutoLogoutSekunden and the GP_Res keys are not written here, so their values
                // in the file stay as they are.
                WriteSetting(appcfg, PN_MainWindowWidth, mainWindowWidth.ToString());
                WriteSetting(appcfg, PN_MainWindowHeight, MainWindowHeight.ToString());
                // Written as "1" or "0" to match the exact "1" test in ReadAppConfig.
                WriteSetting(appcfg, PN_StartFullscreen, startFullscreen ? "1" : "0");

                // Cast to uint so the mask is saved as its decimal number; showSymTableLinking
                // becomes "1".
                WriteSetting(appcfg, PN_ServiceFlags, ((uint)serviceFlags).ToString());

                WriteSetting(appcfg, PN_FP_Debug, fp_debug);
                WriteSetting(appcfg, PN_FP_DebugOPC, fp_debugOPC);
                WriteSetting(appcfg, PN_FP_Fehler, fp_fehler);
                WriteSetting(appcfg, PN_FP_Information, fp_information);
                WriteSetting(appcfg, PN_FP_Warnung, fp_warnung);
                WriteSetting(appcfg, PN_GP_View_MaxLines, gp_view_maxlines.ToString());
                WriteSetting(appcfg, PN_GP_LogPath, gp_logpath);
                WriteSetting(appcfg, PN_GP_Log, gp_log);

                WriteSetting(appcfg, PN_GP_DebugMode, gp_debugmode);
                
                WriteSetting(appcfg, PN_GP_Options_PW, gp_options_pw);

                WriteSetting(appcfg, OPCUASRV_PORT, opcUASrv_Port.ToString());
                WriteSetting(appcfg, LDS_PORT, lds_Port.ToString());

                WriteSetting(appcfg, LANGUAGE, language);

                    // Saves only modified elements. RefreshSection then drops the cached
                    // appSettings, so the next ConfigurationManager.AppSettings read, for example
                    // a later ReadAppConfig, sees the written values and not those cached earlier.
                    appcfg.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                result = true;
            }
            catch (Exception e)
            {
                // Unlike ReadAppConfig, this catch writes no log entry; the caller sees only false
                // and LastException.
                result = false;
                lastException = e;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Setzen eines Wertes im Config-File
        /// </summary>
        /// <param name="config"></param>
        /// <param name="settingName"></param>
        /// <param name="settingValue"></param>
        protected void WriteSetting(Configuration config, string settingName, string settingValue)
        {
            // Add-or-update. The Settings indexer yields null for an unknown key, which leads to
            // adding a new element; otherwise the existing element's value is overwritten, so each
            // key keeps a single entry.
            var setting = config.AppSettings.Settings[settingName];
            if (setting == null)
            {
                config.AppSettings.Settings.Add(new KeyValueConfigurationElement(settingName, settingValue));
            }
            else
            {
                setting.Value = settingValue;
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed. The event
        /// is raised synchronously on the calling thread unless suppressCallOfPropertyChanged is
        /// set.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            DummyEntry = false;
            if (!suppressCallOfPropertyChanged)
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
