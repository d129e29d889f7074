/*
 * Builds a fixed, process-wide catalog of nine block type descriptions and answers lookups against
 * it, either by block type or by an accepted ETIA_DataType. Each CBlockType pairs an EBlockType
 * with the data types it accepts and with capability flags set by object initializers. Its
 * AdditionalFields list holds a shared set of field names followed by the type's own names.
 * Lookups return the catalog's own objects rather than copies, so a change a caller makes to one
 * shows in every later lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalveRia
{
    public static class CBlockTypeCollection
    {
        /// <summary>
        /// Filled once by the static constructor. The FirstOrDefault lookups rely on each
        /// EBlockType being added only once, so each lookup finds at most one entry.
        /// </summary>
        private static List<CBlockType> blockTypes;

        /// <summary>
        /// Runs once, before the first lookup. Each local list below is passed to one CBlockType
        /// constructor, which appends it after the shared field names.
        /// </summary>
        static CBlockTypeCollection()
        {
            blockTypes = new List<CBlockType>();

            // DI's first nine names match DA's first nine. DI then adds A_EVENT, which DA's list
            // does not contain.
            List<string> CopyFields_DI = new List<string>() {
                        "A_NEXT",
                        "A_IAM",
                        "A_ISCAN",
                        "A_INV",
                        "A_OPENDESC",
                        "A_CLOSEDESC",
                        "A_IENAB",
                        "A_PRI",
                        "A_ALMCK",
                        "A_EVENT",
                        "A_IALMSHLVENAB",
                        "A_ALMSHELVEPOLICY",
            };
            // The closing pair A_IALMSHLVENAB and A_ALMSHELVEPOLICY also ends the DI, TX, AI and
            // AA lists. The DO, DR, AO and AR lists do not contain it.
            List<string> CopyFields_DA = new List<string>() {
                "A_NEXT",
                "A_IAM",
                "A_ISCAN",
                "A_INV",
                "A_OPENDESC",
                "A_CLOSEDESC",
                "A_IENAB",
                "A_PRI",
                "A_ALMCK",
                "A_CCALM",
                "A_CCMOD",
                "A_AACK",
                "A_ASUSP",
                "A_DELAY",
                "A_REALM",
                "A_CTK_PERSIST",
                "A_COMM_SURPRESS",
                "A_ALM_SUSPENDMODE",
                "A_IALMSHLVENAB",
                "A_ALMSHELVEPOLICY",
            };

            // Every DO name except A_COLD and A_WRITEONDIFF also occurs in DI's list.
            List<String> CopyFields_DO = new List<string>() {
                "A_NEXT",
                "A_OPENDESC",
                "A_CLOSEDESC",
                "A_COLD",
                "A_INV",
                "A_EVENT",
                "A_IENAB",
                "A_WRITEONDIFF",
            };

            // DR and AR are the only lists that open with A_NUMS and that include A_OUT instead of
            // A_NEXT.
            List<string> CopyFields_DR = new List<string>() {
                "A_NUMS",
                "A_OUT",
                "A_INV",
                "A_OPENDESC",
                "A_CLOSEDESC",
                "A_EVENT",
            };

            // All six TX names also occur in DI's list.
            List<string> CopyFields_TX = new List<string>() {
                "A_ISCAN",
                "A_IAM",
                "A_IENAB",
                "A_EVENT",
                "A_IALMSHLVENAB",
                "A_ALMSHELVEPOLICY",
            };

            // The seven A_SCALE_ names recur unchanged in AO, AA and AR, which are the entries
            // built below with the same seven accepted data types as AI.
            List<string> CopyFields_AI = new List<string>() {
                "A_NEXT",
                "A_ISCAN",
                "A_SMOTH",
                "A_IOSC",
                "A_ELO",
                "A_EHI",
                "A_EGUDESC",
                "A_IAM",
                "A_IENAB",

                "A_LOLO",
                "A_LO",
                "A_HI",
                "A_HIHI",
                "A_ROC",
                "A_DBAND",
                "A_PRI",

                "A_SCALE_ENABLED",
                "A_SCALE_CLAMP",
                "A_SCALE_USEEGU",
                "A_SCALE_RAWLOW",
                "A_SCALE_RAWHIGH",
                "A_SCALE_LOW",
                "A_SCALE_HIGH",

                "A_IALMSHLVENAB",
                "A_ALMSHELVEPOLICY",
            };

            List<string> CopyFields_AO = new List<string>() {
                "A_NEXT",
                "A_IOSC",
                "A_ELO",
                "A_EHI",
                "A_EGUDESC",
                "A_COLD",
                "A_EVENT",
                "A_ROUT",
                "A_LOLIM",
                "A_HILIM",
                "A_RATE",
                "A_IENAB",

                "A_SCALE_ENABLED",
                "A_SCALE_CLAMP",
                "A_SCALE_USEEGU",
                "A_SCALE_RAWLOW",
                "A_SCALE_RAWHIGH",
                "A_SCALE_LOW",
                "A_SCALE_HIGH",
            };

            // This is the longest list: thirteen opening names, then one group of five names and
            // six groups of six. Each group of six ties a limit name to its companions, for
            // example A_HIHI with A_HHPRI, A_CCHH, A_MDEHH, A_DTHH and A_RATHH. A_CTK_PERSIST,
            // A_COMM_SURPRESS and A_ALM_SUSPENDMODE otherwise occur only in DA's list.
            List<string> CopyFields_AA = new List<string>() {
                "A_NEXT",
                "A_ISCAN",
                "A_SMOTH",
                "A_IOSC",
                "A_ELO",
                "A_EHI",
                "A_DBAND",
                "A_EGUDESC",
                "A_IENAB",
                "A_IAM",
                "A_AACK",
                "A_ASUSP",
                "A_TRTAG",

                "A_OTPRI",
                "A_CCOTH",
                "A_MDEOT",
                "A_DTOTH",
                "A_RATOT",

                "A_HIHI",
                "A_HHPRI",
                "A_CCHH",
                "A_MDEHH",
                "A_DTHH",
                "A_RATHH",

                "A_LOLO",
                "A_LLPRI",
                "A_CCLL",
                "A_MDELL",
                "A_DTLL",
                "A_RATLL",

                "A_HI",
                "A_HIPRI",
                "A_CCHI",
                "A_MDEHI",
                "A_DTHI",
                "A_RATHI",

                "A_LO",
                "A_LOPRI",
                "A_CCLO",
                "A_MDELO",
                "A_DTLO",
                "A_RATLO",

                "A_ROC",
                "A_RCPRI",
                "A_CCROC",
                "A_MDERC",
                "A_DTROC",
                "A_RATRC",

                "A_DEV",
                "A_DVPRI",
                "A_CCDEV",
                "A_MDEDV",
                "A_DTDEV",
                "A_RATDV",

                "A_SCALE_ENABLED",
                "A_SCALE_CLAMP",
                "A_SCALE_USEEGU",
                "A_SCALE_RAWLOW",
                "A_SCALE_RAWHIGH",
                "A_SCALE_LOW",
                "A_SCALE_HIGH",

                "A_CTK_PERSIST",
                "A_COMM_SURPRESS",
                "A_ALM_SUSPENDMODE",

                "A_IALMSHLVENAB",
                "A_ALMSHELVEPOLICY",
            };

            // Like DR, AR opens with A_NUMS and holds A_OUT and A_EVENT. It also adds A_IOSC,
            // A_ELO, A_EHI, A_EGUDESC and the seven scaling names.
            List<string> CopyFields_AR = new List<string>() {
                "A_NUMS",
                "A_IOSC",
                "A_ELO",
                "A_EHI",
                "A_EGUDESC",
                "A_OUT",
                "A_EVENT",

                "A_SCALE_ENABLED",
                "A_SCALE_CLAMP",
                "A_SCALE_USEEGU",
                "A_SCALE_RAWLOW",
                "A_SCALE_RAWHIGH",
                "A_SCALE_LOW",
                "A_SCALE_HIGH",
            };

            // Each object initializer runs after its constructor and sets flags through the
            // internal setters; any flag it does not name stays false. As a result Is_DefaultType
            // is true for DA, AI and TX, one per group of entries that accept the same data types,
            // and Allows_HwoSelection is true only for TX.
            blockTypes.AddRange(new[] {
                 new CBlockType(EBlockType.DI, CopyFields_DI, ETIA_DataType.S7_Bool)
                {
                    // Across the catalog, Has_ScanTime ends up true for DI, DA, AI, AA and TX, and
                    // Has_EnableOutput for DI, DA, DR, AI, AA and AR. Has_EGU and Has_SigCond are
                    // true only for AI, AO, AA and AR.
                    Has_ScanTime = true,
                    Has_EnableOutput = true,
                    Has_EGU = false,
                    Has_SigCond = false,
                    Has_HwoString = false,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.DA, CopyFields_DA, ETIA_DataType.S7_Bool)
                {
                    Is_DefaultType = true,
                    Has_ScanTime = true,
                    Has_EnableOutput = true,
                    Has_EGU = false,
                    Has_SigCond = false,
                    Has_HwoString = false,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.DO, CopyFields_DO, ETIA_DataType.S7_Bool)
                {
                    Has_ScanTime = false,
                    Has_EnableOutput = false,
                    Has_EGU = false,
                    Has_SigCond = false,
                    Has_HwoString = false,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.DR, CopyFields_DR, ETIA_DataType.S7_Bool)
                {
                    Has_ScanTime = false,
                    Has_EnableOutput = true,
                    Has_EGU = false,
                    Has_SigCond = false,
                    Has_HwoString = false,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.AI, CopyFields_AI, ETIA_DataType.S7_Byte, ETIA_DataType.S7_Char, ETIA_DataType.S7_Word, ETIA_DataType.S7_Int, ETIA_DataType.S7_DWord, ETIA_DataType.S7_DInt, ETIA_DataType.S7_Real)
                {
                    Is_DefaultType = true,
                    Has_ScanTime = true,
                    Has_EnableOutput = true,
                    Has_EGU = true,
                    Has_SigCond = true,
                    Has_HwoString = true,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.AO, CopyFields_AO, ETIA_DataType.S7_Byte, ETIA_DataType.S7_Char, ETIA_DataType.S7_Word, ETIA_DataType.S7_Int, ETIA_DataType.S7_DWord, ETIA_DataType.S7_DInt, ETIA_DataType.S7_Real)
                {
                    Has_ScanTime = false,
                    Has_EnableOutput = false,
                    Has_EGU = true,
                    Has_SigCond = true,
                    Has_HwoString = true,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.AA, CopyFields_AA, ETIA_DataType.S7_Byte, ETIA_DataType.S7_Char, ETIA_DataType.S7_Word, ETIA_DataType.S7_Int, ETIA_DataType.S7_DWord, ETIA_DataType.S7_DInt, ETIA_DataType.S7_Real)
                {
                    Has_ScanTime = true,
                    Has_EnableOutput = true,
                    Has_EGU = true,
                    Has_SigCond = true,
                    Has_HwoString = true,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.AR, CopyFields_AR, ETIA_DataType.S7_Byte, ETIA_DataType.S7_Char, ETIA_DataType.S7_Word, ETIA_DataType.S7_Int, ETIA_DataType.S7_DWord, ETIA_DataType.S7_DInt, ETIA_DataType.S7_Real)
                {
                    Has_ScanTime = false,
                    Has_EnableOutput = true,
                    Has_EGU = true,
                    Has_SigCond = true,
                    Has_HwoString = true,
                    Allows_HwoSelection = false,
                },
                new CBlockType(EBlockType.TX, CopyFields_TX, ETIA_DataType.S7_String, ETIA_DataType.S7_Time, ETIA_DataType.S7_Time_Of_Day, ETIA_DataType.S7_Date, ETIA_DataType.S7_Date_And_Time)
                {
                    Is_DefaultType = true,
                    Has_ScanTime = true,
                    Has_EnableOutput = false,
                    Has_EGU = false,
                    Has_SigCond = false,
                    Has_HwoString = true,
                    Allows_HwoSelection = true,
                },
            });
        }

        /// <summary>
        /// Returns the shared catalog entry, or null for a type that has none, such as
        /// EBlockType.None.
        /// </summary>
        public static CBlockType GetBlockType(EBlockType blockType)
        {
            return blockTypes.FirstOrDefault(x => x.Type == blockType);
        }

        public static CBlockType GetBlockType(string blockType)
        {
            // Enum.Parse is case-sensitive here and throws for a null or unknown name instead of
            // returning null. A valid name that has no entry, such as "None", gives null.
            return blockTypes.FirstOrDefault(x => x.Type == (EBlockType)Enum.Parse(typeof(EBlockType), blockType));
        }

        public static List<CBlockType> GetBlockTypes(ETIA_DataType tiaDataType)
        {
            // The result is a new list in catalog order. For example, S7_Int gives AI, AO, AA, AR
            // and S7_Bool gives DI, DA, DO, DR. A data type that no entry accepts gives an empty
            // list.
            return blockTypes.Where(x => x.TIA_DataTypes.Contains(tiaDataType)).ToList();
        }

        public static List<CBlockType> GetBlockTypes(string tiaDataType)
        {
            ETIA_DataType tiaDataTypeEnum;
            bool ok = Enum.TryParse(tiaDataType, out tiaDataTypeEnum);
            // An unparsable or null name returns null rather than an empty list, so callers need
            // to check for both.
            if (ok)
            {
                return blockTypes.Where(x => x.TIA_DataTypes.Contains(tiaDataTypeEnum)).ToList();
            }
            else
                return null;
        }
    }

    /// <summary>
    /// One catalog entry: the data types it accepts, its capability flags, and the field names that
    /// belong to the block type.
    /// </summary>
    public class CBlockType
    {
        public CBlockType(EBlockType type, List<string> copyFields, params ETIA_DataType[] tia_dataTypes)
        {
            Type = type;
            // Copies the params array, so later changes to the caller's array do not reach
            // TIA_DataTypes.
            TIA_DataTypes = tia_dataTypes.ToList();

            // Every entry's list starts with the same 42 shared names. For DR, which has six names
            // of its own, AdditionalFields ends up with 48 names, the shared ones first.
            AdditionalFields = new List<string>() {
                "A_IOHT",     // Hardware Option
                "A_ADI",      // I/O State Summary
                "A_SA1",      // 1st Secondary I/O Type
                "A_SA2",      // 2nd Secondary I/O Type
                "A_SA3",      // 3rd Secondary I/O Type
                "A_AREA1",    // 1st Secondary I/O Address
                "A_AREA2",    // 2nd Secondary I/O Address
                "A_AREA3",    // 3rd Secondary I/O Address
                "A_AREA4",
                "A_AREA5",
                "A_AREA6",
                "A_AREA7",
                "A_AREA8",
                "A_AREA9",
                "A_AREA10",
                "A_AREA11",
                "A_AREA12",
                "A_AREA13",
                "A_AREA14",
                "A_AREA15",
                "A_ALMEXT1",
                "A_ALMEXT2",
                "A_ESIGTYPE",
                "A_ESIGCONT",
                "A_ESIGACK",
                "A_ESIGTRAP",
                "A_ESIGREQ_COMMENT",
                "A_PDR_UPDATERATE",
                "A_PDR_ACCESSTIME",
                "A_PDR_DEADBAND",
                "A_PDR_LATCHDATA",
                "A_PDR_DISABLEOUT",
                "A_PDR_ARRAYLENGTH",
                "A_HIST_DESC",
                "A_HIST_COLLECT",
                "A_HIST_INTERVAL",
                "A_HIST_OFFSET",
                "A_HIST_TIMERES",
                "A_HIST_COMPRESS",
                "A_HIST_DEADBAND",
                "A_HIST_COMPTYPE",
                "A_HIST_COMPTIME",
            };

            // AddRange copies the type's names in order after the shared ones and does not check
            // for duplicates.
            AdditionalFields.AddRange(copyFields);
        }

        /// <summary>
        /// Runs the constructor above first, so field names and data types are filled the same way.
        /// Is_DefaultType and Allows_HwoSelection keep their false default.
        /// </summary>
        public CBlockType(EBlockType type, List<string> copyFields, bool has_ScanTime, bool has_EnableOutput, bool has_SigCond, bool has_HwoString, bool has_EGU, params ETIA_DataType[] tia_dataTypes) : this(type, copyFields, tia_dataTypes)
        {
            Type = type;
            Has_ScanTime = has_ScanTime;
            Has_EnableOutput = has_EnableOutput;
            Has_SigCond = has_SigCond;
            Has_HwoString = has_HwoString;
            Has_EGU = has_EGU;
        }

        public EBlockType Type { get; internal set; }
        public List<ETIA_DataType> TIA_DataTypes { get; internal set; }
        public bool Is_DefaultType { get; internal set; }
        public bool Has_ScanTime { get; internal set; }
        public bool Has_EnableOutput { get; internal set; }
        public bool Has_SigCond { get; internal set; }
        public bool Has_HwoString { get; internal set; }
        public bool Allows_HwoSelection { get; internal set; }
        public bool Has_EGU { get; internal set; }
        /// <summary>
        /// Unlike the other properties, its setter is public. The list belongs to a shared catalog
        /// entry, so an edit made through any lookup changes it for all later callers.
        /// </summary>
        public List<string> AdditionalFields { get; set; }
    }
}
