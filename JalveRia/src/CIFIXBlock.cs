/*
 * Holds one block's settings as strings, with typed properties that parse and format those
 * strings, plus one CClientError per setting for recording problems. The Str setters store text as
 * given, except OnScanStateStr and EnableOutputStr, which blank anything that is not an enum name.
 * The typed getters convert on every read. HasErrors combines the per-setting errors, and
 * CopyOldBlockErrorsToParent pulls errors across from the block in OriginalBlockInIFixDB.
 */
using System;
using System.Collections.Generic;

namespace JalveRia
{
    public class CIFIXBlock
    {
        /// <summary>
        /// Field names for the dedicated properties. A_IOHT, A_IOSC, A_ELO and A_EHI also appear in
        /// the field lists built by CBlockType, and A_IOHT appears in every type's
        /// AdditionalFields.
        /// </summary>
        internal const string BLOCK_TYPE_FIELD = "A_NAME";
        internal const string DESCRIPTION_FIELD = "A_DESC";
        internal const string STRING_LENGTH_FIELD = "A_LEN";
        internal const string IO_DEVICE_FIELD = "A_IODV";
        internal const string IO_ADDRESS_FIELD = "A_IOAD";
        internal const string SCAN_TIME_FIELD = "A_SCANT";

        internal const string ON_SCAN_FIELD = "A_SCAN";
        internal const string ENABLE_OUTPUT_FIELD = "A_EOUT";
        internal const string SIG_COND_FIELD = "A_IOSC";
        internal const string HARDWARE_OPTION_FIELD = "A_IOHT";
        internal const string EGU_MIN_FIELD = "A_ELO";
        internal const string EGU_MAX_FIELD = "A_EHI";



        /// <summary>
        /// Another block this one refers to. Only CopyOldBlockErrorsToParent reads it here, and
        /// that method does nothing while it is null.
        /// </summary>
        internal CIFIXBlock OriginalBlockInIFixDB;
        /// <summary>
        /// A string-to-string map that is empty at construction. The copy constructor does not
        /// carry it over.
        /// </summary>
        internal Dictionary<string, string> additionalFieldsAndValues = new Dictionary<string, string>();
        public enum BlockStates
        {
            undefined,
            notKnowInFIX,
            fullyDefined,
            partiallyDefined
        }

        /// <summary>
        /// Each error starts OK and carries its setting's label as FieldName, so messages that take
        /// FieldName can name the setting. BlockClient_Error has no label.
        /// </summary>
        public CClientError BlockClient_Error { get; internal set; } = new CClientError();
        public CClientError Description_Error { get; internal set; } = new CClientError("Description");
        public CClientError StringLength_Error { get; internal set; } = new CClientError("String Length");
        public CClientError IODevice_Error { get; internal set; } = new CClientError("IO Device");
        public CClientError IOAddress_Error { get; internal set; } = new CClientError("IO Address");
        public CClientError ScanTime_Error { get; internal set; } = new CClientError("Scan Time");
        public CClientError OnScan_Error { get; internal set; } = new CClientError("On Scan");
        public CClientError EnableOutput_Error { get; internal set; } = new CClientError("Enable Output");
        public CClientError SignalCond_Error { get; internal set; } = new CClientError("Signal Condition");
        public CClientError HardwareOption_Error { get; internal set; } = new CClientError("Hardware Option");
        public CClientError EguMinMax_Error { get; internal set; } = new CClientError("EGU Low/High Limit");
        public List<CClientError> AdditionalFieldErrors { get; internal set; } = new List<CClientError>();


        public CIFIXBlock()
        {
            // Starts with an empty tag name and address and a string length of 1, stored as "1".
            // Other settings stay null, so EguMin reads as 0 and OnScanState as null until they
            // are set.
            tagName = "";
            ioAddress = "";
            StringLength = 1;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tagName">TagName of the block to be set.</param>
        /// <param name="ioAddress">I/O address of the block.</param>
        public CIFIXBlock(string tagName, string ioAddress = null)
        {
            this.tagName = tagName;
            // Unlike the parameterless constructor, a missing ioAddress stays null rather than
            // becoming empty.
            this.ioAddress = ioAddress;
            StringLength = 1;
        }

        public CIFIXBlock(CIFIXBlock other)
        {
            // Copies only the setting fields. The error objects, AdditionalFieldErrors, the map,
            // OriginalBlockInIFixDB and the ReplaceOldBlock and OldBlock_ properties start fresh,
            // so the copy has all-OK errors even when the source has errors.
            blockState = other.blockState;
            tagName = other.tagName;
            blockTypeStr = other.blockTypeStr;
            description = other.description;
            ioDevice = other.ioDevice;
            ioAddress = other.ioAddress;
            scanTime = other.scanTime;
            onScanStateStr = other.onScanStateStr;
            enableOutputStr = other.enableOutputStr;
            signalCond = other.signalCond;
            hwOption = other.hwOption;
            hwOptionDataType = other.hwOptionDataType;
            stringLengthStr = other.stringLengthStr;
            eguMinStr = other.eguMinStr;
            eguMaxStr = other.eguMaxStr;
        }

        //---private fields---
        private BlockStates blockState;
        private String tagName;
        private string blockTypeStr;
        private String description;
        private String ioDevice;
        private String ioAddress;
        private String scanTime;
        private String onScanStateStr;
        private String enableOutputStr;
        private String stringLengthStr;
        private String signalCond;
        private String hwOption;
        private uint hwOptionDataType;
        private String eguMinStr;
        private String eguMaxStr;

        //---public properties---
        public BlockStates BlockState
        {
            get { return blockState; }
            set { blockState = value; }
        }

        public String TagName
        {
            get { return tagName; }
            set
            {
                tagName = value;
            }
        }

        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        public EBlockType BlockType
        {
            get {
                // An empty or null string gives EBlockType.None. Text that is not a member name
                // gives the enum's zero value, because TryParse resets its output on failure.
                EBlockType blType = EBlockType.None;
                if (!string.IsNullOrEmpty(blockTypeStr))
                {
                    Enum.TryParse(blockTypeStr, out blType);
                }

                return blType;
            }
            set
            {
                // Enum.GetName returns null for a value that is not a defined member, so such a
                // value clears the stored text.
                blockTypeStr = Enum.GetName(typeof(EBlockType), value);
            }
        }

        public string BlockTypeStr {
            get { return blockTypeStr; }
            set { blockTypeStr = value; }
        }

        public String IODevice
        {
            get { return ioDevice; }
            set { ioDevice = value; }
        }

        public String IOAddress
        {
            get { return ioAddress; }
            set { ioAddress = value; }
        }

        public String ScanTime
        {
            get { return scanTime; }
            set { scanTime = value; }
        }

        public bool? OnScanState {
            get {
                EOnScanState onScan;
                // Gives true for "ON", false for any other EOnScanState name, and null when the
                // text is null, empty or not a name. The setter treats null like false, so
                // assigning null stores "OFF" and this getter then reads false, not null.
                bool onScanTry = Enum.TryParse(onScanStateStr, out onScan);
                if (onScanTry)
                    return onScan == EOnScanState.ON;
                else
                    return null;
            }

            set {
                onScanStateStr = Enum.GetName(typeof(EOnScanState), value == true ? EOnScanState.ON : EOnScanState.OFF);
            }
        }

        public string OnScanStateStr {
            get { return onScanStateStr; }
            set {
                EOnScanState onScan;
                // Text that does not parse as an EOnScanState is replaced by an empty string,
                // which OnScanState then reports as null.
                bool valueOk = Enum.TryParse(value, out onScan);
                if (valueOk)
                    onScanStateStr = value;
                else
                    onScanStateStr = string.Empty;
            }
        }

        public string EnableOutputStr {
            get { return enableOutputStr; }
            set {
                EEnableOutput enableOutput;
                bool valueOk = Enum.TryParse(value, out enableOutput);
                if (valueOk)
                    enableOutputStr = value;
                else
                    enableOutputStr = string.Empty;
            }
        }

        public bool? EnableOutput {
            get {
                EEnableOutput enableOutput;
                // Follows the same scheme as OnScanState, using YES and NO; assigning null stores
                // "NO".
                bool enableOutputTry = Enum.TryParse(enableOutputStr, out enableOutput);
                if (enableOutputTry)
                    return enableOutput == EEnableOutput.YES;
                else
                    return null;

            }
            set {
                enableOutputStr = Enum.GetName(typeof(EEnableOutput), value == true ? EEnableOutput.YES : EEnableOutput.NO);
            }
        }

        public string SignalCond {
            get { return signalCond; }
            set { signalCond = value; }
        }

        public string HwOption {
            get { return hwOption; }
            set { hwOption = value; }
        }
        public uint HwOptionDataType {
            get { return hwOptionDataType; }
            set { hwOptionDataType = value; }
        }

        public string StringLengthStr {
            get { return stringLengthStr; }
            set { stringLengthStr = value; }
        }

        public int StringLength {
            // Convert.ToInt32 gives 0 for a null string and throws FormatException for text that
            // is not an integer, so text set through StringLengthStr can make this getter throw.
            get { return Convert.ToInt32(stringLengthStr); }
            set { stringLengthStr = value.ToString(); }
        }

        public string EguMinStr {
            get { return eguMinStr; }
            set { eguMinStr = value; }
        }

        public float EguMin {
            get {
                // Parses with the current culture, as the setter's value.ToString() also does, so
                // a value written and read under one culture round-trips. Null text reads as 0,
                // and non-numeric text throws FormatException.
                return Convert.ToSingle(eguMinStr);
            }
            set { eguMinStr = value.ToString(); }
        }

        public string EguMaxStr {
            get { return eguMaxStr; }
            set { eguMaxStr = value; }
        }

        public float EguMax {
            get { return Convert.ToSingle(eguMaxStr); }
            set { eguMaxStr = value.ToString(); }
        }

        public bool HasErrors {
            get {
                // Returns false only when AdditionalFieldErrors is empty and the bitwise OR of all
                // eleven error statuses, taken as integers, is 0. Any non-zero status or any
                // additional error makes it true.
                if (AdditionalFieldErrors.Count == 0 &&
                    ((int)BlockClient_Error.Status |
                    (int)StringLength_Error.Status |
                    (int)IODevice_Error.Status |
                    (int)IOAddress_Error.Status |
                    (int)ScanTime_Error.Status |
                    (int)OnScan_Error.Status |
                    (int)EnableOutput_Error.Status |
                    (int)SignalCond_Error.Status |
                    (int)HardwareOption_Error.Status |
                    (int)EguMinMax_Error.Status |
                    (int)Description_Error.Status)
                    == 0)
                    return false;
                else
                    return true;
            }
        }

        internal void CopyOldBlockErrorsToParent() {
            // For each listed error that is still OK here, adopts the original block's error
            // object itself rather than a copy, so later changes made through either block show in
            // both. An error already set on this block is kept. AdditionalFieldErrors is taken
            // over only when this block has none, and StringLength_Error and EnableOutput_Error
            // are left untouched.
            if(OriginalBlockInIFixDB != null) {
                if (BlockClient_Error.Status == EBaseStatusCode.OK) BlockClient_Error = OriginalBlockInIFixDB.BlockClient_Error;
                if (IODevice_Error.Status == EBaseStatusCode.OK) IODevice_Error = OriginalBlockInIFixDB.IODevice_Error;
                if (IOAddress_Error.Status == EBaseStatusCode.OK) IOAddress_Error = OriginalBlockInIFixDB.IOAddress_Error;
                if (ScanTime_Error.Status == EBaseStatusCode.OK) ScanTime_Error = OriginalBlockInIFixDB.ScanTime_Error;
                if (OnScan_Error.Status == EBaseStatusCode.OK) OnScan_Error = OriginalBlockInIFixDB.OnScan_Error;
                if (Description_Error.Status == EBaseStatusCode.OK) Description_Error = OriginalBlockInIFixDB.Description_Error;
                if (SignalCond_Error.Status == EBaseStatusCode.OK) SignalCond_Error = OriginalBlockInIFixDB.SignalCond_Error;
                if (HardwareOption_Error.Status == EBaseStatusCode.OK) HardwareOption_Error = OriginalBlockInIFixDB.HardwareOption_Error;
                if (EguMinMax_Error.Status == EBaseStatusCode.OK) EguMinMax_Error = OriginalBlockInIFixDB.EguMinMax_Error;
                if (AdditionalFieldErrors.Count == 0) AdditionalFieldErrors = OriginalBlockInIFixDB.AdditionalFieldErrors;
            }
        }

        public bool ReplaceOldBlock { get; set; }
        public string OldBlock_TagName { get; set; }
        public EBlockType OldBlock_BlockType { get; set; }
    }
}
