using System;
using System.Linq.Expressions;
using ICSDrv;

namespace ICSDrvClassLibrary
{
	public class CICSDrvSymbol : CICSDrvSymbolBase
    {
        /// <summary>
        /// Buffer size that the string length fields report. Each string buffer holds iCHAR_LEN / 2
        /// = 256 UTF-16 characters, which is 512 bytes.
        /// </summary>
        const int iCHAR_LEN = 512;

        #region symbol_detail
        private string address;
        private string ioAddress;   //TIA-Portal syntax
        private EEguType eguType;
        private EAddressType addressType;
        private CICSDrvSymbolBase.EValueType valueType;
        private string dataBlockName;   //TIA-Portal symbol
        private uint deviceId;
        private uint deviceHandle;
        private uint driverObjectHandle;
        private EDriverObjectType driverObjectType;
        private CICSDrvDataBlock.EMemArea_t memArea;
        private uint dBNo;
        private uint index;
        private uint indexMax;
        private uint indexMin;
        private uint bitNo;
        private uint bitNoMax;
        private Int32 dataType;
        private uint arraySize; 
        private uint stringLen;
        private uint memBlockNumber;
        private uint exceptionInfo1;
        private uint exceptionInfo2;
        private uint exceptionInfo3;
        private bool isDataTypeSelectionAllowed;
        private bool isLicensed;
        private uint controlTagId;
        private uint alarmProperty;
        private uint alarmId;
        private uint tiaShMemOffset;       //for TIA-reads
        private uint tiaBlockInitIndex;    //for TIA-reads
        private uint tiaArrayElementIndex; //for TIA-reads
        private uint tiaArrayElementSize;  //for TIA-reads
        private uint parseError;
        private uint controlledObjectHandle;
        private object currentValue;
        private ushort dataQuality;
        #endregion

        #region symbol_structure

        /// <summary>
        /// Field order, types and Pack = 1 must match the native structure byte for byte. Adding,
        /// removing or reordering a member shifts every later offset, and the driver then reads
        /// wrong values. CharSet.Unicode makes each character two bytes.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] // c++ align 1 byte
        public struct CAddressInfoStruct
        {
            //parameters and advanced parameters
            //Existing data
            public Int16 m_sSymbolNameLength;
            /// <summary>
            /// ByValTStr with SizeConst 256 embeds a fixed inline buffer. A longer string is cut to
            /// 255 characters plus the terminator when it is marshalled.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = iCHAR_LEN / 2)]
            public string m_szSymbolName;
            public Int16 m_sFullAddressLength;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = iCHAR_LEN / 2)]
            public string m_szFullAddress;
            public Int16 m_sIOAddressLength;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = iCHAR_LEN / 2)]
            public string m_szIOAddress;
            public Int16 m_sOptionsLength;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = iCHAR_LEN / 2)]
            public string m_szOptions;
            public Int16 m_sTiaDataBlockNameLength;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = iCHAR_LEN / 2)]
            public string m_szDataBlockName;
            /// <summary>
            /// Neither FillAddressInfoStruct nor the constructor touches this member. Whatever
            /// value the caller placed in the structure is passed through unchanged.
            /// </summary>
            public UInt32 m_CallContext;
            public UInt32 m_eguTyp;
            public Int32 m_addressType;
            public Int32 m_symbolOwnerType;
            public Int32 m_tiaPrefixType;
            public Int32 m_valueType;
            public UInt32 m_dwDeviceId;
            public UInt32 m_dwDeviceHandle;
            public UInt32 m_dwDriverObjectHandle;
            public Int32 m_driverObjectType;
            public Int32 m_memArea;
            public UInt32 m_dwDBNo;
            public UInt32 m_dwIndex;
            public UInt32 m_dwBitNo;
            public UInt32 m_dwDataType;
            /// <summary>
            /// Always sent as 0 and never read back into the symbol.
            /// </summary>
            public UInt16 m_usCanonicalType;
            public UInt32 m_dwSigCond;
            public double m_dblEGUmin;
            public double m_dblEGUmax;
            public UInt32 m_dwHardwareOption;

            public UInt32 m_dwArraySize; 
            public UInt32 m_dwStringLen;
            public double m_dblHwoParam1;
            public double m_dblHwoParam2;

            public UInt32 m_dwMemBlockNumber;
            public UInt32 m_dwExceptionAddressInfo1;
            public UInt32 m_dwExceptionAddressInfo2;
            public UInt32 m_dwExceptionAddressInfo3;

            public Int32 m_bIsLicensed;

            //alarm/control data
            public UInt32 m_dwControlTagId;
            public UInt32 m_dwAlarmProperty;
            public UInt32 m_dwAlarmId;

            //TIA-Portal
            public UInt32 m_dwTiaShMemOffset;
            public UInt32 m_dwTiaBlockInitIndex;
            public UInt32 m_dwTiaArrayElementIndex;
            public UInt32 m_dwTiaArrayElementSize;
            public UInt32 m_dwParseError;
            /// <summary>
            /// Never read or written here. It keeps the caller's value, which is the reason the
            /// structure is passed by ref.
            /// </summary>
            public Int32 m_bPropsChanged;
        }

        /// <summary>
        /// Display texts for the EGU types, for lookup by type or by text. Each text must stay
        /// distinct so that a lookup by text finds exactly one type.
        /// </summary>
        public static CBidirectionalDictionary<EEguType, String> EguTypeString_Dictionary = new CBidirectionalDictionary<EEguType, String>
        {
            {EEguType.egu_0, "Undef."},
            {EEguType.egu_A, "Analog"},
            { EEguType.egu_D, "Digital" },
            { EEguType.egu_X, "String" },
            { EEguType.egu_U, "Unknown" },
        };
        #endregion
        #region constructors
        public CICSDrvSymbol()
        {
        }

        /// <summary>
        /// Builds a symbol from a structure returned by the native driver. Only the members copied
        /// below are taken over. Symbol name, IO address, options, call context, owner and prefix
        /// types, canonical type and m_bPropsChanged are ignored. indexMin, indexMax, bitNoMax,
        /// address and the runtime value keep their defaults.
        /// </summary>
        public CICSDrvSymbol(CAddressInfoStruct addressInfo)
        {
            // The full address from the driver becomes the address that FullAddress returns.
            this.ioAddress = addressInfo.m_szFullAddress;
            // Enum casts do not validate. A number the enum does not define is stored as it is.
            this.eguType = (EEguType)addressInfo.m_eguTyp;
            this.addressType = (EAddressType)addressInfo.m_addressType;
            this.valueType = (CICSDrvSymbolBase.EValueType)addressInfo.m_valueType;
            this.dataBlockName = addressInfo.m_szDataBlockName;
            this.deviceId = addressInfo.m_dwDeviceId;
            this.deviceHandle = addressInfo.m_dwDeviceHandle;
            this.driverObjectHandle = addressInfo.m_dwDriverObjectHandle;
            this.driverObjectType = (EDriverObjectType)addressInfo.m_driverObjectType;
            this.memArea = (CICSDrvDataBlock.EMemArea_t)addressInfo.m_memArea;
            this.dBNo = addressInfo.m_dwDBNo;
            this.index = addressInfo.m_dwIndex;
            this.bitNo = addressInfo.m_dwBitNo;
            // A data type above Int32.MaxValue becomes negative here, and turns back into the same
            // bits when FillAddressInfoStruct casts it to UInt32.
            this.dataType = (Int32)addressInfo.m_dwDataType;
            this.SigCond = addressInfo.m_dwSigCond;
            this.EGUMin = addressInfo.m_dblEGUmin;
            this.EGUMax = addressInfo.m_dblEGUmax;
            this.HardwareOption = addressInfo.m_dwHardwareOption;
            this.arraySize = addressInfo.m_dwArraySize;
            this.stringLen = addressInfo.m_dwStringLen;
            this.HwoParam1 = addressInfo.m_dblHwoParam1;
            this.HwoParam2 = addressInfo.m_dblHwoParam2;
            this.memBlockNumber = addressInfo.m_dwMemBlockNumber;
            this.exceptionInfo1 = addressInfo.m_dwExceptionAddressInfo1;
            this.exceptionInfo2 = addressInfo.m_dwExceptionAddressInfo2;
            this.exceptionInfo3 = addressInfo.m_dwExceptionAddressInfo3;
            // Any nonzero value counts as licensed. Only 0 gives false.
            this.isLicensed = Convert.ToBoolean(addressInfo.m_bIsLicensed);
            this.controlTagId = addressInfo.m_dwControlTagId;
            this.alarmProperty = addressInfo.m_dwAlarmProperty;
            this.alarmId = addressInfo.m_dwAlarmId;
            this.tiaShMemOffset = addressInfo.m_dwTiaShMemOffset;
            this.tiaBlockInitIndex = addressInfo.m_dwTiaBlockInitIndex;
            this.tiaArrayElementIndex = addressInfo.m_dwTiaArrayElementIndex;
            this.tiaArrayElementSize = addressInfo.m_dwTiaArrayElementSize;
            // ParseError has no setter, so this constructor is the only place where a parse error
            // reaches the symbol.
            this.parseError = addressInfo.m_dwParseError;
        }
        #endregion
        #region general properties

        /// <summary>
        /// Gets or sets the type of the address.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public EAddressType AddressType
        {
            get { return addressType; }
            set { addressType = value; }
        }

        /// <summary>
        /// Gets or sets the numbers of elements of the array.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "ArraySize", IsOptional = true, IsVariable = false)]
        public UInt32 ArraySize
        {
            get { return arraySize; }
            set { arraySize = value; }
        }

        /// <summary>
        /// Gets or sets the index of the bit.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "Bit", IsOptional = true, IsVariable = false)]
        public uint BitNo
        {
            get { return bitNo; }
            set { bitNo = value; }
        }

        /// <summary>
        /// Gets or sets the maximum value of the bit.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint BitNoMax
        {
            get { return bitNoMax; }
            set { bitNoMax = value; }
        }

        /// <summary>
        /// Gets or sets the control tag identifier.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint ControlTagId
        {
            get { return controlTagId; }
            set { controlTagId = value; }
        }
        
        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        [System.ComponentModel.Category("Runtime")]
        public object CurrentValue
        {
            // The runtime value and quality exist only on the managed side. They are not part of
            // CAddressInfoStruct, so they are never sent to or read from the driver through it.
            get { return currentValue; }
            set { currentValue = value; }
        }

        /// <summary>
        /// Gets or sets the data quality.
        /// </summary>
        [System.ComponentModel.Category("Runtime")]
        public ushort DataQuality
        {
            get { return dataQuality; }
            set { dataQuality = value; }
        }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public Int32 DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// Gets or sets the type of the data enum.
        /// </summary>
        [System.ComponentModel.Category("Internal")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "DataType", IsOptional = true, IsVariable = false, DrvPropName = "DataType")]
        public CICSDrv.EDataTypeNum_t DataTypeEnum
        {
            // DataType and DataTypeEnum share one field. The cast does not check whether the value
            // is defined, so unknown codes pass through.
            get { return (CICSDrv.EDataTypeNum_t)dataType; }
            set { dataType = (int)value; }
        }

        /// <summary>
        /// Gets or sets the database number of a data block.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "DbNo", IsOptional = true, IsVariable = false)]
        public uint DBNo
        {
            get { return dBNo; }
            set { dBNo = value; }
        }

        /// <summary>
        /// Gets or sets the object number of a user defined data block.
        /// </summary>
        [System.ComponentModel.Category("Internal")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "ObjNo", IsOptional = true, IsVariable = false, DrvPropName = "DBNo")]
        public UInt32 ObjNo
        {
            // ObjNo and DBNo are two views of one field, and setting either one changes both.
            // IsPropertyRequired shows DBNo for MA_DB and ObjNo for MA_OB, so only one of them is
            // offered at a time.
            get { return dBNo; }  //same member as DBNo
            set { dBNo = value; }
        }

        /// <summary>
        /// Gets or sets the device handle.
        /// Each driver on an FieldConnectionModule gets an individual handle.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint DeviceHandle
        {
            get { return deviceHandle; }
            set { deviceHandle = value; }
        }

        /// <summary>
        /// Gets or sets the name of the data block.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public String DataBlockName
        {
            get { return dataBlockName; }
            set { dataBlockName = value; }
        }

        /// <summary>
        /// Gets or sets the device identifier. Corresponds to the connected driver name.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public UInt32 DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        /// <summary>
        /// Gets or sets the driver object handle. Each object created on a FieldConnectionModule gets an individual handle.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public UInt32 DriverObjectHandle
        {
            get { return driverObjectHandle; }
            set { driverObjectHandle = value; }
        }

        /// <summary>
        /// Gets or sets the type of the driver object.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public EDriverObjectType DriverObjectType
        {
            get { return driverObjectType; }
            set { driverObjectType = value; }
        }

        /// <summary>
        /// Gets or sets the type of the EGU.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("Root", UaDisplayName = "EGUType")]
        public EEguType EguType
        {
            get { return eguType; }
            set { eguType = value; }
        }

        /// <summary>
        /// Gets or sets the memory area of an illegal parameter detection. The member 'm_dwExceptionAddressInfo1' specifies the memory area of the illegal parameter detection. The meaning of the next two members depends on this value.If &lt; 0x10000000 then the detected illegal parameter is in TIA-BlockHeader f 'm_dwExceptionAddressInfo2' is the block number and 'm_dwExceptionAddressInfo3' is the block type (byte).
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint ExceptionInfo1
        {
            get { return exceptionInfo1; }
            set { exceptionInfo1 = value; }
        }

        /// <summary>
        /// Gets or sets the value of the illegal parameter detection. The member 'm_dwExceptionAddressInfo1' specifies the memory area of the illegal parameter detection. The meaning of the next two members depends on this value.If &lt; 0x10000000 then the detected illegal parameter is in TIA-BlockHeader f 'm_dwExceptionAddressInfo2' is the block number and 'm_dwExceptionAddressInfo3' is the block type (byte).
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint ExceptionInfo2
        {
            get { return exceptionInfo2; }
            set { exceptionInfo2 = value; }
        }

        /// <summary>
        /// Gets or sets the exception info3.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint ExceptionInfo3
        {
            get { return exceptionInfo3; }
            set { exceptionInfo3 = value; }
        }

        /// <summary>
        /// Gets or sets the address. Not used.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        /// <summary>
        /// Gets or sets the address formed out of IO-Address.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public string FullAddress
        {
            // FullAddress is backed by ioAddress and not by address. This is the value written to
            // m_szFullAddress.
            get { return ioAddress; }
            set { ioAddress = value; }
        }

        /// <summary>
        /// Gets or sets the index. Either as byte-offset, block number, array element index or indirect indexed DW number
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "Index", IsVariable = false)]
        public uint Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Gets or sets the index maximum. Highest index of DW-Block or high order DB-Word of double word.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint IndexMax
        {
            get { return indexMax; }
            set { indexMax = value; }
        }

        /// <summary>
        /// Gets or sets the index minimum. Lowest index of DW-Block or low order DB-Word of double word.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint IndexMin
        {
            get { return indexMin; }
            set { indexMin = value; }
        }
	
	
        /// <summary>
        /// Gets or sets a value indicating whether [data type selection is allowed].
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public bool IsDataTypeSelectionAllowed
        {
            get { return isDataTypeSelectionAllowed; }
            set { isDataTypeSelectionAllowed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is licensed.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public bool IsLicensed
        {
            get { return isLicensed; }
            set { isLicensed = value; }
        }

        /// <summary>
        /// Gets or sets the memory area where the data is stored. If different to 0 the member m_dwDBNo specifies the number of the block.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "MemoryArea", IsVariable = false)]
        public CICSDrvDataBlock.EMemArea_t MemArea
        {
            get { return memArea; }
            set { memArea = value; }
        }

        /// <summary>
        /// Gets or sets the memory block number.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint MemBlockNumber
        {
            get { return memBlockNumber; }
            set { memBlockNumber = value; }
        }

        /// <summary>
        /// Gets or sets the length of the string.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        [COpcUaAttribute("AddressSettings", UaDisplayName = "StringLength", IsOptional = true, IsVariable = false)]
        public uint StringLen
        {
            get { return stringLen; }
            set { stringLen = value; }
        }

        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public EValueType ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }
        #endregion

        #region alarm/control properties

        /// <summary>
        /// Gets or sets alarm property. Alarm and control property of the object.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint AlarmProperty
        {
            get { return alarmProperty; }
            set { alarmProperty = value; }
        }
        /// <summary>
        /// Gets or sets the alarm identifier.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint AlarmId
        {
            get { return alarmId; }
            set { alarmId = value; }
        }
        #endregion
        #region advanced properties

        /// <summary>
        /// Gets or sets the TIA shared memory offset. Byte offset of the PLC-Element from starting address for TIA-reads.
        /// When used for TIA-writes, TiaShMemOffset is increased by TiaArrayElementSize for each element in a data block
        /// in order to find the range, which is to be updated. 
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint TiaShMemOffset
        {
            get { return tiaShMemOffset; }
            set { tiaShMemOffset = value; }
        }
        /// <summary>
        /// Gets or sets the index of the TIA block initialize list. Index of initialize list for element of TIA-DB.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint TiaBlockInitIndex
        {
            get { return tiaBlockInitIndex; }
            set { tiaBlockInitIndex = value; }
        }
        /// <summary>
        /// Gets or sets the TIA array element index. TIA-Portal array element index for element in a TIA-PLC-ARRAY-Type for TIA-reads.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint TiaArrayElementIndex
        {
            get { return tiaArrayElementIndex; }
            set { tiaArrayElementIndex = value; }
        }
        /// <summary>
        /// Gets or sets the TIA array element.
        /// Array element size in bytes for TIA-reads. TIA-Portal DB for PLC-Programming can be array. Each array
        /// element can be of a different element length.
        /// </summary>
        [System.ComponentModel.Category("Configuration")]
        public uint TiaArrayElementSize
        {
            get { return tiaArrayElementSize; }
            set { tiaArrayElementSize = value; }
        }

        /// <summary>
        /// Gets the parse error.
        /// </summary>
        /// <value>
        /// The parse error.
        /// </value>
        public uint ParseError
        {
            // No setter is provided. The value comes only from the driver structure, and
            // FillAddressInfoStruct always sends 0 back.
            get { return parseError; }
        }
        #endregion

        #region sub

        /// <summary>
        /// Checks if a specified property is required based on multiple conditions.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public override bool IsPropertyRequired(string propertyName)
        {
            // Any property name not matched below returns false, including names that belong to
            // the base class.
            bool retVal = false;

            // An exception is not rethrown. It is recorded in lastErrorString with
            // Last_COM_HResult = -1, and the method still returns false, so callers cannot tell a
            // failure apart from "not required".
            try
            {
                // Names are taken from the lambda and not written as literals, so renaming a
                // property keeps this comparison correct. The name passed in must match the member
                // name exactly, including case.
                if (propertyName == this.GetMemberName(C => C.DataTypeEnum))
                {
                    //only show data type if EguType=analogue
                    if (this.EguType == EEguType.egu_A)
                        retVal = true;
                }
                else if (propertyName == this.GetMemberName(C => C.ArraySize))
                {
                    // The array size matters only for array values. For scalars it stays hidden
                    // whatever value it holds.
                    if (this.valueType == EValueType.isArray)
                        retVal = true;
                }
                else if (propertyName == this.GetMemberName(C => C.DBNo))
                {
                    // DBNo is required only in the data block area. Other areas leave the shared
                    // field unused, unless MA_OB shows it as ObjNo.
                    if (this.memArea == CICSDrvDataBlock.EMemArea_t.MA_DB)
                        retVal = true;
                }
                else if (propertyName == this.GetMemberName(C => C.ObjNo))
                {
                    if (this.memArea == CICSDrvDataBlock.EMemArea_t.MA_OB)
                        retVal = true;
                }
                else if (propertyName == this.GetMemberName(C => C.BitNo))
                {
                    // A bit number applies only to boolean data. Other types address whole units,
                    // so BitNo is hidden for them.
                    if (this.dataType == (int)CICSDrv.EDataTypeNum_t.DT_BIT)
                        retVal = true;
                }
                else if (propertyName == this.GetMemberName(C => C.StringLen))
                {
                    // A string length applies only to the string data type.
                    if (this.dataType == (int)CICSDrv.EDataTypeNum_t.DT_STRING)
                        retVal = true;
                }
            }
            catch (Exception exc)
            {
                // The caught message replaces any earlier error text.
                lastErrorString = exc.Message;
                Last_COM_HResult = -1;
            }

            return retVal;
        }

        /// <summary>
        /// Fills the unmanaged structure for call to the c++-dll.
        /// </summary>
        /// <param name="addressInfo">The unmanaged structure of type CAddressInfoStruct.</param>
        /// <remarks>
        /// Call by reference since structure may not be initialized otherwise.
        /// </remarks>
        public void FillAddressInfoStruct(ref CAddressInfoStruct addressInfo)
        {
            // Fills the structure in place. Members that are not assigned here, m_CallContext and
            // m_bPropsChanged, keep the values the caller put in, which is why the parameter is
            // passed by ref.
            addressInfo.m_sSymbolNameLength = (Int16)iCHAR_LEN;
            // Symbol name, IO address and options are always sent empty. The driver receives the
            // address only through m_szFullAddress.
            addressInfo.m_szSymbolName = "";
            addressInfo.m_sFullAddressLength = (Int16)iCHAR_LEN;
            // The symbol's full address goes out here. The constructor reads it back from the same
            // member, so a round trip keeps it. The marshaller cuts anything beyond 255
            // characters.
            addressInfo.m_szFullAddress = this.ioAddress;
            addressInfo.m_sIOAddressLength = (Int16)iCHAR_LEN;
            addressInfo.m_szIOAddress = "";
            addressInfo.m_sOptionsLength = (Int16)iCHAR_LEN;
            addressInfo.m_szOptions = "";
            addressInfo.m_sTiaDataBlockNameLength = (Int16)iCHAR_LEN;
            // This empty value is replaced at line 656 by the data block name. Only the later
            // assignment reaches the driver.
            addressInfo.m_szDataBlockName = "";
        
            addressInfo.m_eguTyp = (UInt32)this.eguType;
            addressInfo.m_addressType = (Int32)this.addressType;
            // Owner type and prefix type are always sent as 0, and the constructor does not read
            // them back.
            addressInfo.m_symbolOwnerType = 0;
            addressInfo.m_tiaPrefixType = 0;
            addressInfo.m_valueType = (int)this.valueType;
            addressInfo.m_szDataBlockName = this.dataBlockName;
            addressInfo.m_dwDeviceId = this.deviceId;
            addressInfo.m_dwDeviceHandle = this.deviceHandle;
            addressInfo.m_dwDriverObjectHandle = this.driverObjectHandle;
            addressInfo.m_driverObjectType = (Int32)this.driverObjectType;
            addressInfo.m_memArea = (Int32)this.memArea;
            addressInfo.m_dwDBNo = this.dBNo;
            addressInfo.m_dwIndex = this.index;
            addressInfo.m_dwBitNo = this.bitNo;
            // The reverse of the cast in the constructor. Negative data type values keep their bit
            // pattern.
            addressInfo.m_dwDataType = (UInt32)this.dataType;
            addressInfo.m_usCanonicalType = 0;
            addressInfo.m_dwSigCond = this.SigCond;
            addressInfo.m_dblEGUmin = this.EGUMin;
            addressInfo.m_dblEGUmax = this.EGUMax;
            addressInfo.m_dwHardwareOption = this.HardwareOption;
            addressInfo.m_dwArraySize = this.arraySize;
            addressInfo.m_dwStringLen = this.stringLen;
            addressInfo.m_dblHwoParam1 = this.HwoParam1;
            addressInfo.m_dblHwoParam2 = this.HwoParam2;
            addressInfo.m_dwMemBlockNumber = this.memBlockNumber;
            addressInfo.m_dwExceptionAddressInfo1 = this.exceptionInfo1;
            addressInfo.m_dwExceptionAddressInfo2 = this.exceptionInfo2;
            addressInfo.m_dwExceptionAddressInfo3 = this.exceptionInfo3;
            // true becomes 1 and false becomes 0, matching the constructor, which treats any
            // nonzero value as licensed.
            addressInfo.m_bIsLicensed = Convert.ToInt32(this.isLicensed);
            addressInfo.m_dwControlTagId = this.controlTagId;
            addressInfo.m_dwAlarmProperty = this.alarmProperty;
            addressInfo.m_dwAlarmId = this.alarmId;
            addressInfo.m_dwTiaShMemOffset = this.tiaShMemOffset;
            addressInfo.m_dwTiaBlockInitIndex = this.tiaBlockInitIndex;
            addressInfo.m_dwTiaArrayElementIndex = this.tiaArrayElementIndex;
            addressInfo.m_dwTiaArrayElementSize = this.tiaArrayElementSize;
            // Always sent as 0, whatever the stored ParseError holds, so a stale error from an
            // earlier call is not passed back to the driver.
            addressInfo.m_dwParseError = 0;
        }
        #endregion
    }
}
