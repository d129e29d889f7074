/*
 * Holds a set of GP logging settings and moves them between an instance and the appSettings
 * section of a .NET configuration file. ReadFromAppSettingSection fills the fields key by key and
 * falls back to the class defaults for any key that is missing or cannot be converted.
 * WriteToAppSettingSection copies five of the fields back into entries that already exist. The
 * constructor and SetAllValuesZero both leave the fields empty, so a caller normally reads from
 * the section before using the properties. Two static strings hold OPC UA client login values
 * apart from these settings.
 */
using System;
using System.Configuration;

namespace ICSSharedClassLibrary
{
    /// <summary>
    /// GP Configuration Setting in .NET app.config
    /// </summary>
    public class IDO_AppConfig_GP
    {
        #region define constants

        /// <summary>
        /// Fallback values that ReadFromAppSettingSection applies only when reading or converting
        /// the matching key throws; the constructor does not use them.
        /// </summary>
        private const string CONST_DEFAULT_LOG_FILE_PATH = "Logs";
        private const string CONST_DEFAULT_LOG2FILE = "False";
        private const string CONST_DEFAULT_LOG_FILE_PER = "Hour";
        private const int CONST_DEFAULT_LOG_FILES_MAX = 10;
        private const bool CONST_DEFAULT_VALUE_NODES_ONLY = false;
        private const int CONST_DEFAULT_RESERVE2 = 0;
        // property name
        private const string PN_Log2File = "GP.Log2File";
        /// <summary>
        /// Keys looked up in the appSettings section; the first five must exist for
        /// WriteToAppSettingSection to succeed, and Reserve3 and Reserve4 must exist for
        /// ReadFromAppSettingSection to return true.
        /// </summary>
        private const string PN_LogFilePath = "GP.LogFilePath";
        private const string PN_LogFilePer = "GP.LogFilePer";
        private const string PN_LogFilesMax = "GP.LogFilesMax";
        private const string PN_ValueNodesOnly = "GP.ValueNodesOnly";
        private const string PN_Reserve2 = "GP.Reserve2";
        private const string PN_Reserve3 = "GP.Reserve3";
        private const string PN_Reserve4 = "GP.Reserve4";

        #endregion

        #region define properties

        /// <summary>
        /// The constructor and SetAllValuesZero do not set valueNodesOnly, so it keeps the bool
        /// default false until it is read or assigned.
        /// </summary>
        private string log2file;
        private string logFilePer;
        private string logFilePath;
        private int logFilesMax;
        private bool valueNodesOnly;
        private int reserve2;
        private string reserve3;
        private string reserve4;

        #endregion

        #region constructor

        /// <summary>
        /// AppConfigGP (constructor).
        /// </summary>
        public IDO_AppConfig_GP()
        {
            this.log2file = "";
            this.logFilePath = "";
            this.logFilePer = "";
            this.logFilesMax = 0;
            this.reserve2 = 0;
            this.reserve3 = "";
            this.reserve4 = "";
        }

        #endregion

        #region public functions

        /// <summary>
        /// SetAllValuesZero() - set all values zero.
        /// </summary>
        public void SetAllValuesZero()
        {
            // Gives the same state as the constructor, with empty strings and zeros rather than
            // the CONST_DEFAULT values.
            this.log2file = "";
            this.logFilePath = "";
            this.logFilePer = "";
            this.logFilesMax = 0;
            this.reserve2 = 0;
            this.reserve3 = "";
            this.reserve4 = "";
        }

        /// <summary>
        /// Log2File - get/set Log2File
        /// </summary>
        public string Log2File
        {
            get
            {
                return this.log2file;
            }
            set
            {
                this.log2file = value;
            }
        }

        /// <summary>
        /// logFilePath - get/set logFilePath
        /// </summary>
        public string LogFilePath
        {
            get
            {
                return this.logFilePath;
            }
            set
            {
                this.logFilePath = value;
            }
        }

        /// <summary>
        /// logFilePer - get/set logFilePer
        /// </summary>
        public string LogFilePer
        {
            get
            {
                return this.logFilePer;
            }
            set
            {
                this.logFilePer = value;
            }
        }

        /// <summary>
        /// LogFilesMax - get/set LogFilesMax.
        /// </summary>
        public int LogFilesMax
        {
            get
            {
                return this.logFilesMax;
            }
            set
            {
                this.logFilesMax = value;
            }
        }

        /// <summary>
        /// ValueNodesOnly - get/set ValueNodesOnly
        /// </summary>
        public bool ValueNodesOnly
        {
            get
            {
                return this.valueNodesOnly;
            }
            set
            {
                this.valueNodesOnly = value;
            }
        }

        /// <summary>
        /// Reserve2 - get/set Reserve2
        /// </summary>
        public int Reserve2
        {
            get
            {
                return this.reserve2;
            }
            set
            {
                this.reserve2 = value;
            }
        }

        /// <summary>
        /// Reserve3 - get/set Reserve3
        /// </summary>
        public string Reserve3
        {
            get
            {
                return this.reserve3;
            }
            set
            {
                this.reserve3 = value;
            }
        }

        /// <summary>
        /// Reserve4 - get/set Reserve4
        /// </summary>
        public string Reserve4
        {
            get
            {
                return this.reserve4;
            }
            set
            {
                this.reserve4 = value;
            }
        }

        /// <summary>
        /// ReadFromAppSettingSection - read GP environment settings from AppSettingSection.
        /// </summary>
        public bool ReadFromAppSettingSection(AppSettingsSection appSettingSection)
        {
            bool bRet = true;
            try
            {
                try
                {
                    // Settings returns null for an absent key, so reading Value throws and the
                    // catch stores the default; a key that is present is taken as it is, even when
                    // empty.
                    this.log2file = appSettingSection.Settings[PN_Log2File].Value;
                }
                catch (Exception )
                {
                    this.log2file = CONST_DEFAULT_LOG2FILE;
                }
                try
                {
                    this.logFilePath = appSettingSection.Settings[PN_LogFilePath].Value;
                }
                catch (Exception)
                {
                    this.logFilePath = CONST_DEFAULT_LOG_FILE_PATH;
                }
                try
                {
                    this.logFilePer = appSettingSection.Settings[PN_LogFilePer].Value;
                }
                catch (Exception)
                {
                    this.logFilePer = CONST_DEFAULT_LOG_FILE_PER;
                }
                try
                {
                    // Convert.ToInt32 throws on text such as "ten", which gives 10; "25" gives 25,
                    // and a null value gives 0 without throwing.
                    this.logFilesMax = Convert.ToInt32(appSettingSection.Settings[PN_LogFilesMax].Value);
                }
                catch (Exception)
                {
                    this.logFilesMax = CONST_DEFAULT_LOG_FILES_MAX;
                }
                try
                {
                    // Convert.ToBoolean accepts "True" or "false" in any case; text such as "yes"
                    // or "1" throws and yields false, the same result as a null value.
                    this.valueNodesOnly = (appSettingSection.Settings[PN_ValueNodesOnly].Value != null) ? Convert.ToBoolean(appSettingSection.Settings[PN_ValueNodesOnly].Value) : false;
                }
                catch (Exception)
                {
                    this.valueNodesOnly = CONST_DEFAULT_VALUE_NODES_ONLY;
                }
                try
                {
                    // A null value gives 0 directly, and non-numeric text throws and ends at
                    // CONST_DEFAULT_RESERVE2, which is also 0.
                    this.reserve2 = (appSettingSection.Settings[PN_Reserve2].Value != null) ? Convert.ToInt32(appSettingSection.Settings[PN_Reserve2].Value) : 0;
                }
                catch (Exception)
                {
                    this.reserve2 = CONST_DEFAULT_RESERVE2;
                }
                // These two reads have no catch of their own, so a missing key throws to the outer
                // handler. The method then returns false, the fields set above keep their new
                // values, and reserve4 is left unchanged if the Reserve3 read failed.
                this.reserve3 = appSettingSection.Settings[PN_Reserve3].Value;
                this.reserve4 = appSettingSection.Settings[PN_Reserve4].Value;
                bRet = true;
            }
            catch (Exception)
            {
                // Reached only when the Reserve3 or Reserve4 read throws. This includes a null
                // appSettingSection, because every earlier read catches its own exception and
                // stores its default.
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// WriteToAppSettingSection - write GP environment settings to AppSettingSection.
        /// </summary>
        public bool WriteToAppSettingSection(AppSettingsSection appSettingSection)
        {
            bool bRet = true;
            try
            {
                // The indexer does not add entries, so an absent key yields null and the
                // assignment throws. Assignments made before the failing one stay in the section,
                // and the method returns false.
                appSettingSection.Settings[PN_Log2File].Value = this.log2file;
                appSettingSection.Settings[PN_LogFilePath].Value = this.logFilePath;
                appSettingSection.Settings[PN_LogFilePer].Value = this.logFilePer;
                // The number and the bool are written through ToString, so 10 becomes "10" and
                // true becomes "True"; ReadFromAppSettingSection converts these back to the same
                // values.
                appSettingSection.Settings[PN_LogFilesMax].Value = this.logFilesMax.ToString();
                appSettingSection.Settings[PN_ValueNodesOnly].Value = this.valueNodesOnly.ToString();
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }


        /// <summary>
        /// Static and public, so all instances share them and any code may change them; neither the
        /// read method nor the write method touches them.
        /// </summary>
        public static string OPC_UA_LoginUser = "opc_client_user";     // Subscribe user name for OPC Client
        public static string OPC_UA_LoginPassword = "<OPC_UA_LOGIN_PASSWORD>";     // Subscribe user password for OPC Client

        #endregion
    }
}
