/*
 * Represents one TIA-based S7 PLC device inside the driver and holds its connection settings for a
 * primary PLC and a backup PLC, together with symbol access for that device. Most settings are
 * plain fields exposed as categorized properties; a few of them raise PropertyChanged, and the PLC
 * type is kept as both an enum number and a flag through a shared two-way lookup. Symbols come
 * from the OLE wrapper in one of two ways: as flat arrays through GetSymbols, or as a JSON symbol
 * set that GetSymbolSet deserializes and caches in tiaSymbols. That cache is reused until
 * ClearSymbolSet runs or a server "Symbols" list deletion event drops it. The nested JSON classes
 * model the symbol set, and CTiaSymbol splits each symbol path into its levels as soon as its Name
 * is assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

using S7AClassLibrary.Properties;

using ICSDrvClassLibrary;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;


namespace S7AClassLibrary
{
    /// <summary>
    /// Builds on CICSDrvDeviceSymb, using the handle, channel, icsDrvOLEWrapper and the error
    /// fields it provides; the methods below report failure by filling lastHResult and
    /// lastErrorString and returning false.
    /// </summary>
    public class CS7ADevice_TIA : CICSDrvDeviceSymb
    {
        #region enums, statics and consts
        /// <summary>
        /// Numeric PLC type codes; the explicit values (20, 21, 30, 40) are what TCPTIAPLCTypeNum
        /// stores.
        /// </summary>
        public enum EPrimaryPLCTypeNum_t
        {
            S7_1200_TIA = 20,
            S7_1220_V4_TIA = 21,
            S7_1500_TIA = 30,
            S7_AUTO_TIA = 40,
        }
        /// <summary>
        /// Single-bit flags for the same PLC types, so that several types can be combined in one
        /// value, for example S7_1200_TIA | S7_1500_TIA = 0x0005.
        /// </summary>
        [Flags]
        public enum EPrimaryPLCTypeFlags_t
        {
            NONE = 0x0000,
            S7_1200_TIA = 0x0001,
            S7_1220_V4_TIA = 0x0002,
            S7_1500_TIA = 0x0004,
            S7_AUTO_TIA = 0x0008,
        }
        /// <summary>
        /// Passed to GetSymbols cast to int, so BLOCKS | TAGS reaches the wrapper as 3.
        /// </summary>
        [Flags]
        public enum ESymbolFilter_t { NONE = 0x0000, BLOCKS = 0x0001, TAGS = 0x0002, HMI_VISIBLE = 0x0004 }
        public enum ETIASymbolLoadMode_t { AlwaysFromPLC, FromFileIfUpToDate };
        /// <summary>
        /// Two-way mapping between the numeric type and its flag; the TCPTIAPLCTypeNum and
        /// TCPTIAPLCTypeFlag setters use it in both directions to keep the two fields paired.
        /// </summary>
        public static readonly CBidirectionalDictionary<EPrimaryPLCTypeNum_t, EPrimaryPLCTypeFlags_t> PLCType_Num2FlagDictionary = new CBidirectionalDictionary<EPrimaryPLCTypeNum_t, EPrimaryPLCTypeFlags_t>
        {
            { EPrimaryPLCTypeNum_t.S7_1200_TIA, EPrimaryPLCTypeFlags_t.S7_1200_TIA },
            { EPrimaryPLCTypeNum_t.S7_1220_V4_TIA, EPrimaryPLCTypeFlags_t.S7_1220_V4_TIA },
            { EPrimaryPLCTypeNum_t.S7_1500_TIA, EPrimaryPLCTypeFlags_t.S7_1500_TIA },
            { EPrimaryPLCTypeNum_t.S7_AUTO_TIA, EPrimaryPLCTypeFlags_t.S7_AUTO_TIA },
        };
        /// <summary>
        /// Maps display names to type flags; the entry for the automatic type takes its key from
        /// the localized string resources, so that key depends on the resource culture.
        /// </summary>
        public static readonly CBidirectionalDictionary<string, EPrimaryPLCTypeFlags_t> PlcType_Name2FlagDictionary = new CBidirectionalDictionary<string, EPrimaryPLCTypeFlags_t>
        {
            { "S7 1200", EPrimaryPLCTypeFlags_t.S7_1200_TIA },
            { "S7 1200 V4", EPrimaryPLCTypeFlags_t.S7_1220_V4_TIA },
            { "S7 1500", EPrimaryPLCTypeFlags_t.S7_1500_TIA },
            { Properties.Strings.PrimaryPLCTypeFlags_S7_AUTO_TIA, EPrimaryPLCTypeFlags_t.S7_AUTO_TIA },
        };
        #endregion
        #region variables
        private bool tiaSymbolUpload;                         // Get Symbols with OPC UA from PLC or reload from file
        private uint tiaSymbolLoadTime = 0;                   // Upload time of symbol file in ms
        private string primaryIPAddr;                         // IP address of primary PLC
        private string primarySrcIPAddr;                      // IP address of TIA Portal computer NIC to be used for communication towards the primary PLC
        private int primaryPort;                              // TCP port of primary PLC
        private string symbolFilterExpression;                // Additional filter on symbols that are displayed in TIA Variable Editor
        private bool symbolFilterExpressionValid;             // Symbol Filter Expression valid or not        
        /// <summary>
        /// tiaPLCTypeNum and plcTypeFlag hold the same PLC type in two forms and are meant to be
        /// changed only through their property setters, which keep both in step.
        /// </summary>
        private EPrimaryPLCTypeNum_t tiaPLCTypeNum;
        private EPrimaryPLCTypeFlags_t plcTypeFlag;
        private string tiaPLCType;                            // type of primary PLC
        private string backupIPAddr;                          // IP address of backup PLC
        private string backupSrcIPAddr;                       // IP address of TIA Portal computer NIC to be used for communication towards the backup PLC
        private int    backupPort;                            // TCP port of backup PLC
        private short autoSwitchBack;                         // Switch back to primary PLC when it reconnects
        private string tiaPlcNameOffline;                     // Name of PLC (display name) from offline configuration
        private string[] tiaPlcNameOfflineList;               // PLC list from offline configuration
        private string tiaPlcNameOnline;                      // PLC Name that was selected online 
        /// <summary>
        /// Name of the PLC currently in use and whether it is valid; both are published through
        /// PropertyChanged.
        /// </summary>
        private string tiaPlcNameInUse;
        private bool tiaPlcNameInUseValid;

        private string tiaPassword;                            // Password required to access PLC
        private short securedConnection;                     // Secured connection or not
        private short trustCertsAutomatically;               // Trust  server certificates automatically or not
        /// <summary>
        /// Holds a string array built by the TCPTIACertList setter, although the field is typed as
        /// object[].
        /// </summary>
        private object[] certificates;

        /// <summary>
        /// Cache filled by GetSymbolSet; null means the next request has to go to the device again.
        /// </summary>
        private CTiaSymbols tiaSymbols;                            // symbols loaded for this device, used for check online status and for the application
        #endregion

        #region ctor
        public CS7ADevice_TIA(int deviceHandle, CICSDrvChannel channel) :
            base(deviceHandle, channel)
        {
        }
        /// <summary>
        /// Copy constructor: copies the connection, PLC type and offline-name fields, while the
        /// password, security settings, online and in-use names, lists and symbol cache start at
        /// their defaults in the copy.
        /// </summary>
        public CS7ADevice_TIA(CS7ADevice_TIA device)
            :
            base(device)
        {
            primaryIPAddr = device.primaryIPAddr;
            primarySrcIPAddr = device.primarySrcIPAddr;
            primaryPort = device.primaryPort;
            symbolFilterExpression = device.symbolFilterExpression;
            tiaPLCTypeNum = device.tiaPLCTypeNum;
            plcTypeFlag = device.plcTypeFlag;
            tiaPLCType = device.tiaPLCType;
            backupIPAddr = device.backupIPAddr;
            backupSrcIPAddr = device.backupSrcIPAddr;
            backupPort = device.backupPort;
            autoSwitchBack = device.autoSwitchBack;
            tiaPlcNameOffline = device.tiaPlcNameOffline;
        }
        #endregion

        #region independent properties

        /// <summary>
        /// Returns true for every instance of this device type, which signals that the backup
        /// settings below apply.
        /// </summary>
        [Category("Internal")]
        public override bool HasBackupParams { get { return true; } }

        /// <summary>
        /// The primary and backup connection properties carry COpcUaAttribute with a settings group
        /// and a display name, and each one simply passes through to its field with no checks.
        /// </summary>
        [Category("Configuration")]
        [COpcUaAttribute("PrimarySettings", UaDisplayName = "DestinationIpAddress", IsVariable = false)]
        public string PrimaryIPAddr
        {
            get { return (primaryIPAddr); }
            set { primaryIPAddr = value; }
        }

        [Category("Configuration")]
        [COpcUaAttribute("PrimarySettings", UaDisplayName = "SourceIpAddress", IsVariable = false)]
        public string PrimarySrcIPAddr
        {
            get { return (primarySrcIPAddr); }
            set { primarySrcIPAddr = value; }
        }

        [Category("Configuration")]
        [COpcUaAttribute("PrimarySettings", UaDisplayName = "TcpPortNumber", IsVariable = false)]
        public int PrimaryPortNum
        {
            get => primaryPort;
            set => primaryPort = value;
        }
        /// <summary>
        /// The setter copies each entry into a new string array of the same length and ignores a
        /// null value, which leaves the previous list in place; the getter hands back the internal
        /// array itself.
        /// </summary>
        [Category("Configuration")]
        public object[] TCPTIACertList 
        {
            get { return certificates; }
            set
            {
                if (value != null)
                {
                    int i = 0;
                    certificates = new string[value.GetLength(0)];
                    foreach (string entry in value)
                    {

                        certificates[i++] = Convert.ToString(entry);
                    }
                }
            }
        }

        [Category("Configuration")]
        [COpcUaAttribute("PrimarySettings", UaDisplayName = "SymbolFilterExpression", IsVariable = false)]
        public string TCPTIASymbolFilterExpr
        {
            get => symbolFilterExpression;
            set => symbolFilterExpression = value;
        }

        [Category("Configuration")]
        public bool TCPTIASymbolFilterExprVal
        {
            get => symbolFilterExpressionValid;
            set => symbolFilterExpressionValid = value;
        }

        /// <summary>
        /// The setter also looks up the matching flag, so assigning S7_1500_TIA (30) sets
        /// plcTypeFlag to S7_1500_TIA (0x0004).
        /// </summary>
        [Category("Configuration")]
        public EPrimaryPLCTypeNum_t TCPTIAPLCTypeNum
        {
            get { return (tiaPLCTypeNum); }
            set 
            { 
                tiaPLCTypeNum = value;
                PLCType_Num2FlagDictionary.TryGetValue(tiaPLCTypeNum, out plcTypeFlag);
            }
        }

        /// <summary>
        /// Reverse of TCPTIAPLCTypeNum: assigning a flag looks up the numeric code, so S7_AUTO_TIA
        /// (0x0008) sets tiaPLCTypeNum to 40.
        /// </summary>
        [Category("Internal")]
        public EPrimaryPLCTypeFlags_t TCPTIAPLCTypeFlag
        {
            get { return (plcTypeFlag); }
            set 
            { 
                plcTypeFlag = value;
                PLCType_Num2FlagDictionary.TryGetKey(plcTypeFlag, out tiaPLCTypeNum);
            }
        }
        [Category("Configuration")]
        public string TCPTIAPLCType
        {
            get { return (tiaPLCType); }
            set { tiaPLCType = value; }
        }

        [Category("Configuration")]
        [COpcUaAttribute("BackupSettings", UaDisplayName = "DestinationIpAddress", IsVariable = false)]
        public string BackupIPAddr
        {
            get { return (backupIPAddr); }
            set { backupIPAddr = value; }
        }

        [Category("Configuration")]
        [COpcUaAttribute("BackupSettings", UaDisplayName = "SourceIpAddress", IsVariable = false)]
        public string BackupSrcIPAddr
        {
            get { return (backupSrcIPAddr); }
            set { backupSrcIPAddr = value; }
        }

        [Category("Configuration")]
        [COpcUaAttribute("BackupSettings", UaDisplayName = "TcpPortNumber", IsVariable = false)]
        public int BackupPortNum
        {
            get => backupPort;
            set => backupPort = value;
        }

        [Category("Configuration")]
        [COpcUaAttribute("BackupSettings", UaDisplayName = "AutoSwitchBackToPrimary", IsVariable = false)]
        public short AutoSwitchBack
        {
            get => autoSwitchBack;
            set => autoSwitchBack = value;
        }

        [Category("Configuration")]
        [COpcUaAttribute("PrimarySettings", UaDisplayName = "TiaPlcName", IsVariable = false)]
        public string TCPTIAPLCNameOffline
        {
            get { return (tiaPlcNameOffline); }
            set { tiaPlcNameOffline = value;  }
        }


        /// <summary>
        /// Same copy-on-set behaviour as TCPTIACertList: a null value keeps the old list, and the
        /// getter exposes the stored array directly.
        /// </summary>
        [Category("Configuration")]

        public object [] TIAPLCList
        {
            get { 
                object[] obj = tiaPlcNameOfflineList;
                return obj;
            }
            set
            {
                if (value != null)
                {
                    int i = 0;
                    tiaPlcNameOfflineList = new string[value.GetLength(0)];
                foreach (string entry in value)
                {

                    tiaPlcNameOfflineList[i++] = Convert.ToString(entry);
                }
                }
            }
        }

        [Category("Configuration")]
        public string TCPTIAPLCNameOnline 
        {
            get { return (tiaPlcNameOnline); }
            set { tiaPlcNameOnline = value;  }
        }

        /// <summary>
        /// This setter and the ones that follow raise PropertyChanged only when the value actually
        /// differs, so assigning the same value again produces no notification.
        /// </summary>
        [Category("Configuration")]
        public string TCPTIAPLCNameInUse 
        {
            get { return (tiaPlcNameInUse); }
            set
            {
                if (tiaPlcNameInUse != value)
                {
                    tiaPlcNameInUse = value;
                    OnPropertyChanged("TCPTIAPLCNameInUse");
                }
            }
        }

        [Category("Configuration")]
        public bool TCPTIAPLCNameInUseValid 
        { 
            get { return(tiaPlcNameInUseValid); } 
            set
            {
                if (tiaPlcNameInUseValid != value)
                {
                    tiaPlcNameInUseValid = value;
                    OnPropertyChanged("TCPTIAPLCNameInUseValid");
                }
            }
        }


        [Category("Configuration")]
        public string TCPTIAPassword
        {
            get { return (tiaPassword); }
            set 
            {
                if (tiaPassword != value)
                {
                    tiaPassword = value;
                    OnPropertyChanged("TCPTIAPassword");
                }
            }
        }


        [Category("Configuration")]
        public short TCPTIASecuredConnectionN
        {
            get => securedConnection;
            set
            {
                if (securedConnection != value)
                {
                    securedConnection = value;
                    OnPropertyChanged("TCPTIASecuredConnectionN");
                }
            }
        }
        [Category("Configuration")]
        public short TCPTIATrustCertsAutoN
        {
            get => trustCertsAutomatically;
            set
            {
                if (trustCertsAutomatically != value)
                {
                    trustCertsAutomatically = value;
                    OnPropertyChanged("TCPTIATrustCertsAutoN");
                }
            }
        }

        [Category("Configuration")]
        public bool TIASymbolUpload
        {
            get => tiaSymbolUpload;
            set
            {
                if (tiaSymbolUpload != value)
                {
                    tiaSymbolUpload = value;
                    OnPropertyChanged("TIASymbolUpload");
                }
            }
        }
        /// <summary>
        /// Statistic holding the symbol upload time in milliseconds; unlike the settings above, it
        /// raises no change notification.
        /// </summary>
        [Category("Statistics")]
        public uint TCPTIASymbolLoadTime
        {
            get => tiaSymbolLoadTime;
            set => tiaSymbolLoadTime = value;
        }
        #endregion

        #region event handling
        /// <summary>
        /// Handles channel property changes and acts only when the event names the channel's
        /// TCPTIASymbolSourceNum property; it then calls GetPropertyValue for TCPTIAPLCNameInUse,
        /// because the PLC name in use depends on the symbol source.
        /// </summary>
        public override void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CICSDrvObjectBase.GetPropertyName(() => (this.Channel as CS7AChannel_TIA).TCPTIASymbolSourceNum))
            {
                GetPropertyValue(() => TCPTIAPLCNameInUse);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Pass-through to the wrapper: the filter flags go in as an int, and the wrapper fills the
        /// ref arrays and numSymbols. A nonzero return code copies the wrapper's HResult and error
        /// text into this device and gives false.
        /// </summary>
        public bool GetSymbols(ESymbolFilter_t filter, string symbolTableLevel, ref string[] symbolNames, ref byte[] symbolBranchOrLeaf, ref string[] symbolTypes, ref UInt32[] symbolAddresses, ref int[] symbolFlags, ref int[] symbolDBNos, ref int numSymbols)
        {
            int rc = icsDrvOLEWrapper.GetSymbols(this.handle, (int)filter, symbolTableLevel, ref symbolNames, ref symbolBranchOrLeaf, ref symbolTypes, ref symbolAddresses, ref symbolFlags, ref symbolDBNos, ref numSymbols);
            if (rc != 0)
            {
                this.lastHResult = icsDrvOLEWrapper.Last_COM_HResult;
                this.lastErrorString = icsDrvOLEWrapper.LastErrorString;
                return (false);
            }
            return (true);


        }

        /// <summary>
        /// Returns the cached symbol set when there is one, and otherwise asks the device for a
        /// JSON stream and deserializes it into the cache. A successful but empty stream returns
        /// true while leaving _tiaSymbols untouched and the cache null, so the next call asks the
        /// device again. Any exception, including one from deserialization, sets _tiaSymbols to
        /// null and returns false.
        /// </summary>
        public bool GetSymbolSet(ref CTiaSymbols _tiaSymbols)
        {
            string jsonFileStream = "";
            bool result = false;
            try
            {
                if (tiaSymbols == null)
                {
                    Trace.WriteLine(string.Format("{0}: Get Symbol Set from Device...", DateTime.Now));
                    // The wrapper is cast to CS7AOLEWrapper with as; if it is some other type, the
                    // call throws NullReferenceException, which the outer catch turns into a false
                    // result.
                    int rc = (icsDrvOLEWrapper as CS7AOLEWrapper).GetSymbolSetOfDevice(handle, ref jsonFileStream);
                    if (rc != 0)
                    {
                        Trace.WriteLine(string.Format("{0}: Failed to get Symbol Set from Device", DateTime.Now));
                        this.lastHResult = icsDrvOLEWrapper.Last_COM_HResult;
                        this.lastErrorString = icsDrvOLEWrapper.LastErrorString;
                        _tiaSymbols = null;
                        result = false;
                    }
                    else
                    {
                        Trace.WriteLine(string.Format("{0}: Symbol Set received", DateTime.Now));
                        if (jsonFileStream.Length > 0)
                        {
                            Trace.WriteLine(string.Format("{0}: JSON Stream Lenght = {1}", DateTime.Now, jsonFileStream.Length));
                            Trace.WriteLine(string.Format("{0}: Deserialize start", DateTime.Now));
                            try
                            {
                                // Writes a copy of the raw stream to a log file named after the
                                // device before deserializing, so the stream is kept even if
                                // parsing then fails; a write failure is only traced and does not
                                // stop the load.
                                StreamWriter sw = File.CreateText(@"C:\ProgramData\GALVAVAN\S7A\POWERTool\Logs\" + Name + "_SymbolStream.json");
                                sw.WriteLine(jsonFileStream);
                                sw.Close();
                                sw.Dispose();
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(string.Format("{0}: Symbol stream copy not written: {1}", DateTime.Now, ex.Message));
                            }
                            // Json.NET fills each CTiaSymbol through its JsonProperty names, and
                            // each assignment of Name triggers the path split; the root Symbols
                            // list has no attribute and so binds by its property name.
                            tiaSymbols = JsonConvert.DeserializeObject<CTiaSymbols>(jsonFileStream);
                            Trace.WriteLine(string.Format("{0}: Deserialize end", DateTime.Now));
                            _tiaSymbols = tiaSymbols;
                            result = true;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    _tiaSymbols = tiaSymbols;
                    result = true;
                }
            }
            catch (Exception)
            {
                _tiaSymbols = null;
                result = false;
            }
            return (result);

        }
        /// <summary>
        /// Drops the cache so that the next GetSymbolSet call fetches and deserializes again.
        /// </summary>
        public void ClearSymbolSet()
        {
            tiaSymbols = null;
        }

        /// <summary>
        /// Delegates to the driver object, which has to be a CS7ADrv, and passes this device to it.
        /// </summary>
        public override bool GetDataBlockList()
        {
            return ((channel.DrvObject as CS7ADrv).GetDataBlockListOfDevice(this));
        }

        #endregion

        #region event handling
        /// <summary>
        /// Reacts only to the "Symbols" list: ItemDeleted discards the cached symbol set, while
        /// Changed and every other action leave the cache as it is.
        /// </summary>
        public override void ProcessServerListChangedEvent(string nameOfList, CObjectListChangedEventArgs.EListChangedAction listAction)
        {
            if (nameOfList == "Symbols")
            {
                switch (listAction)
                {
                    case CObjectListChangedEventArgs.EListChangedAction.Changed:
                        break;

                    case CObjectListChangedEventArgs.EListChangedAction.ItemDeleted:
                        tiaSymbols = null;
                        break;

                }
            }

        }
        #endregion

        #region JSON classes
        /// <summary>
        /// Values of the "BoL" JSON field: 1 marks a branch (a node with children) and 2 marks a
        /// leaf.
        /// </summary>
        public enum EBranchOrLeaf_t { BRANCH = 0x01, LEAF = 0x02 }
        /// <summary>
        /// One node of the deserialized symbol set. Id and ParentId are stored exactly as read, and
        /// the path levels are derived from Name.
        /// </summary>
        public class CTiaSymbol
        {
            /// <summary>
            /// parseUntilExcapeEnd is active between a pair of double quotes, where a dot does not
            /// start a new level.
            /// </summary>
            private enum EParseStates { parseUntilEnd, parseUntilExcapeEnd, }

            private string fullSymbolPath;
            private EBranchOrLeaf_t branchOrLeaf;
            private string lastLevelSymbolName;
            private List<string> symbolComponents;

            [JsonProperty("Id")]
            public uint Id { get; set; }

            [JsonProperty("ParentId")]
            public uint ParentId { get; set; }

            /// <summary>
            /// Each assignment of Name rebuilds SymbolComponents and LastLevelSymbolName from the
            /// new path.
            /// </summary>
            [JsonProperty("Name")]
            public string Name
            {
                get { return (fullSymbolPath); }
                set
                {
                    fullSymbolPath = value;
                    ExtractComponetesFromSymbolPath();
                }
            }
            [JsonProperty("Comment")]
            public string Comment { get; set; }

            [JsonProperty("Type")]
            public string Type { get; set; }

            [JsonProperty("DBNo")]
            public int DBNo { get; set; }

            [JsonProperty("Flags")]
            public int Flags { get; set; }

            [JsonProperty("BoL")]
            public EBranchOrLeaf_t BranchOrLeaf 
            { 
                get
                {
                    return (branchOrLeaf);
                }
                set
                {
                    branchOrLeaf = value;
                }
            }

            [JsonProperty("CoUdtI")]
            public bool ComponentOfUdtInstance { get; set; }

            [JsonProperty("ArrE")]
            public bool ArrayElementOfElemType { get; set; }

            /// <summary>
            /// Has no JsonProperty attribute and is not set anywhere in this class.
            /// </summary>
            public string IFixTagName { get; set; }
            /// <summary>
            /// Returns the live list, which stays null until Name has been assigned once.
            /// </summary>
            public List<string> SymbolComponents
            {
                get
                {
                    return (symbolComponents);
                }
            }

            /// <summary>
            /// The setter can override the parsed value, but the next assignment of Name recomputes
            /// it.
            /// </summary>
            public string LastLevelSymbolName 
            { 
                get
                { 
                    return (lastLevelSymbolName); 
                }
                set
                {
                    lastLevelSymbolName = value;
                }

            }
            public CTiaSymbol()
            {
            }

            /// <summary>
            /// Scans the path one character at a time. Outside quotes, a dot ends a level; inside
            /// quotes, dots are kept as text. Example: "\"My.DB\".a.b[2]" yields "\"My.DB\"", "a",
            /// "b", "b[2]", and LastLevelSymbolName becomes "b[2]".
            /// </summary>
            private void ExtractComponetesFromSymbolPath()
            {
                lastLevelSymbolName = "";
                symbolComponents = new List<string>();

                EParseStates parseState = EParseStates.parseUntilEnd;
                char[] pathChars = fullSymbolPath.ToCharArray();
                int length = pathChars.Length;

                // i is the read position and pathComponent collects the characters of the current
                // level.
                int i = 0;
                string pathComponent = string.Empty;
                // An empty path yields exactly one empty level, so SymbolComponents always has at
                // least one entry and the do/while below never reads pathChars[0] of an empty array.
                if (pathChars.Length == 0)
                {
                    symbolComponents.Add(pathComponent);
                    return;
                }

                // Each case advances i by exactly one character, so the loop ends after reading
                // every character once.
                do
                {
                    switch (parseState)
                    {
                        case EParseStates.parseUntilEnd:
                            switch (pathChars[i])
                            {
                                // A dot outside quotes closes the current level; the dot itself is
                                // dropped.
                                case '.':
                                    i++;
                                    symbolComponents.Add(pathComponent);
                                    pathComponent = string.Empty;
                                    break;

                                // The opening quote stays part of the component text and switches
                                // to quoted mode.
                                case '\"':
                                    pathComponent += pathChars[i++].ToString();
                                    parseState = EParseStates.parseUntilExcapeEnd;
                                    break;

                                // Records the name before the bracket as its own level, then keeps
                                // the same text growing, so "b[2]" produces both "b" and "b[2]".
                                case '[':
                                    symbolComponents.Add(pathComponent);
                                    pathComponent += pathChars[i++].ToString();
                                    break;

                                default:
                                    pathComponent += pathChars[i++].ToString();
                                    break;
                            }
                            break;

                        // Inside quotes every character, dots included, is appended until the
                        // closing quote, which is also kept and returns to normal mode.
                        case EParseStates.parseUntilExcapeEnd:
                            switch (pathChars[i])
                            {
                                case '\"':
                                    pathComponent += pathChars[i++].ToString();
                                    parseState = EParseStates.parseUntilEnd;
                                    break;

                                // A bracket inside quotes is treated the same way as outside,
                                // adding the text read so far as a level.
                                case '[':
                                    symbolComponents.Add(pathComponent);
                                    pathComponent += pathChars[i++].ToString();
                                    break;

                                default:
                                    pathComponent += pathChars[i++].ToString();
                                    break;
                            }
                            break;

                    }
                } while (i < length);

                // The remaining text is always added, so a trailing dot such as "a." produces "a"
                // and an empty last level.
                symbolComponents.Add(pathComponent);
                lastLevelSymbolName = pathComponent;
            }
        }

        /// <summary>
        /// Wraps one symbol together with a list of component symbols. SearchPattern, Match and
        /// FilterApplied are plain state that this class only stores, and Name reads through to the
        /// wrapped symbol.
        /// </summary>
        public class CTiaUdtSymbol
        {
            public CTiaUdtSymbol(CTiaSymbol _tiaSymbol)
            {
                this.tiaSymbol = _tiaSymbol;
                this.Components = new List<CTiaSymbol>();
            }

            private CTiaSymbol tiaSymbol { get; set; }

            public string Name
            {
                get
                {
                    return (tiaSymbol.Name);
                }
            }
            public List<CTiaSymbol> Components { get; set; }

            public string SearchPattern { get; set; }

            public bool Match { get; set; }

            public bool FilterApplied { get; set; }
        }

        /// <summary>
        /// Root shape for a JSON object with a "Symbols" array; the constructor makes sure the list
        /// starts empty rather than null.
        /// </summary>
        public class CTiaSymbolList
        {
            [JsonProperty("Symbols")]
            public List<CTiaSymbol> Symbols;

            public CTiaSymbolList()
            {
                Symbols = new List<CTiaSymbol>();
            }

        }

        /// <summary>
        /// Root object that GetSymbolSet deserializes and caches. Its constructor creates an empty
        /// Symbols list, so a JSON stream without a symbols array still gives an empty list.
        /// </summary>
        public class CTiaSymbols
        {
            [JsonProperty("Name")]
            public string Name { get; set; }

            public List<CTiaSymbol> Symbols { get; set; }

            public CTiaSymbols()
            {
                Symbols = new List<CTiaSymbol>();
            }

        }
        #endregion
    }

}
