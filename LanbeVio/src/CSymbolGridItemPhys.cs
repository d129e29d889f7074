/*
 * Holds the editable state of one physical driver symbol for a symbol grid and keeps the values
 * shown from that state in step with it. Many setters raise change notifications and rebuild
 * dependent text. Data type, value type, EGU type, array size and string length together produce
 * the data type label. The EGU type and its text are translated into each other, and a full
 * address is split into a device name and a physical address. UpdateSymbolGridItemFromDrvObject
 * reads the symbol's configuration from the driver by handle and pushes it through those setters
 * in a fixed order. The IsDefined flags that setters raise feed the two completeness checks, and
 * Clone copies raw fields without raising events.
 */
using System;
using System.Linq;
using Telerik.WinControls;
using Telerik.WinControls.UI;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using ICSErrorLogger;

namespace LanbeVio
{
    /// <summary>
    /// Row model for one physical symbol. Most setters report the changed property name through
    /// OnPropertyChanged. Several, such as those for handles, limits, CommWayFlag and MemAreaNum,
    /// only store the value.
    /// </summary>
    public class CSymbolGridItemPhys : CSymbolGridItemBase
    {
        /// <summary>
        /// Shared placeholder built with the parameterless constructor, so none of the public
        /// constructors' defaults (array size 1, bit maximum 31, DT_BIT) are applied to it.
        /// </summary>
        public static readonly CSymbolGridItemPhys dummy = new CSymbolGridItemPhys();

        #region Variables
        private uint linkBackward;
        private uint linkForward;
        private bool hasICSDrvCounterpart;
        /// <summary>
        /// Set by SplitFullAddress when the device part starts with '!'. While true, FullAddress
        /// returns the control tag identifier instead of device and physical address.
        /// </summary>
        private bool isControlTagAddress;

        private EValueType valueType;                         //enum value
        private EEguType eguType;                             //enum value
        /// <summary>
        /// Text form of eguType. The EguType and EguTypeStr setters translate each into the other
        /// through the same dictionary.
        /// </summary>
        private string eguTypeStr;

        private uint channelHandle;                         //driver internal, not show in property gird
        private CICSDrvChannel channelObject;
        /// <summary>
        /// Like the other IsDefined flags, this only goes from false to true in this class. Setters
        /// raise it and Clone copies it.
        /// </summary>
        private bool channelIsDefined;

        private uint deviceHandle;                            //driver internal, not show in property grid
        private CICSDrvDevice deviceObject;
        /// <summary>
        /// Cached name used by FullAddress. DeviceObject's setter fills it from the device, but
        /// SplitFullAddress can overwrite it, so it can differ from DeviceName, which reads the
        /// live device name.
        /// </summary>
        private string deviceName;
        private bool deviceIsDefined;

        /// <summary>
        /// Copied from the device's channel when the item is loaded from the driver.
        /// </summary>
        private CICSDrvChannel.ECommWayFlags_t commWayFlag;   //driver internal

        private uint dataBlockHandle;                       //driver internal, not show in property grid
        private CICSDrvDataBlock dataBlockObject;

        private string symbolName;
        /// <summary>
        /// Address part after the device name. For a control tag it holds the whole full address
        /// text, device part included.
        /// </summary>
        private string physAddress;

        private CICSDrvDataBlock.EMemArea_t memAreaNum;
        private string memAreaStr;
        /// <summary>
        /// Required by IsFullyDefined. Set when MemAreaNum is assigned or when MemAreaStr receives
        /// a recognised name.
        /// </summary>
        private bool memAreaIsDefined;
        private string dataTypeString;                         //display text
        private bool dataTypeIsDefined;
        private bool isDataTypeSelectionAllowed;                 //array and strings are only configurable with special usercontrol

        private uint byteIndex;
        private uint byteIndexMin;
        private uint byteIndexMax;
        /// <summary>
        /// Checked by IsAddressFullyDefined together with dbNoIsDefined.
        /// </summary>
        private bool byteIndexIsDefined;
        private uint arraySize;
        private uint stringLen;
        private uint dbNo;
        private bool dbNoIsDefined;

        private string tooltipText;
        private bool bitNoIsDefined;
        private uint bitNo;
        private uint bitNoMax;

        /// <summary>
        /// Raw value as assigned, possibly an array. Only the getter of CurrentValue turns arrays
        /// into text.
        /// </summary>
        private object currentValue;

        #endregion


        /****************************************************************************/
        /*--------------------------------------------------------------------------*/
        /*--------------------------------------------------------------------------*/
        /// <summary>
        /// Set some defaults
        /// </summary>
        public CSymbolGridItemPhys(CICSDrv driver, CICSFormMain parent, CICSDrvObjectBase parentObject)
            : base(driver, parent)
        {
            // Set through the field, not the property, so eguTypeStr stays unset and no change
            // event is raised here.
            this.eguType = EEguType.egu_0;

            // The parent decides what is known up front. A device sets DeviceObject, which also
            // fills deviceName and deviceIsDefined, and a channel sets ChannelObject. The driver
            // itself, or any other type, leaves both empty.
            if (parentObject is CICSDrv)
            {
            }
            else if (parentObject is CICSDrvDevice)
            {
                DeviceObject = parentObject as CICSDrvDevice;
            }
            else if (parentObject is CICSDrvChannel)
            {
                this.ChannelObject = parentObject as CICSDrvChannel;
            }

            // Goes through the property, which re-runs the DataTypeNum setter with the value held
            // at this point. That builds the display text and sets dataTypeIsDefined to true
            // before DT_BIT is written below.
            this.ArraySize = 1;
            this.byteIndexMin = 0;

            // 65535, the largest value that survives the 16-bit mask applied to ByteIndex when
            // loading from the driver.
            this.byteIndexMax = UInt16.MaxValue;

            this.bitNoMax = 31;
            this.isControlTagAddress = false;

            // Written to the field directly, so the display text is not rebuilt for DT_BIT here
            // and stays as built during the ArraySize assignment above.
            this.dataTypeNum = CICSDrv.EDataTypeNum_t.DT_BIT;

            this.hasICSDrvCounterpart = false;  //If false this element is exclusivly under the services control
            this.isDataTypeSelectionAllowed = true;
            this.DummyEntry = true;

            // Starts invalid, so ValidityIcon shows the warning icon until a driver read sets
            // IsValid.
            this.IsValid = false;

        }

        /// <summary>
        /// Used for items with a known name. It runs the defaults above, sets the name through the
        /// property (raising its change event) and marks the entry as no longer a dummy.
        /// </summary>
        public CSymbolGridItemPhys(CICSDrv driver, CICSFormMain parent, CICSDrvObjectBase driverOrChannelOrDevice, string _symbolname)
            : this(driver, parent, driverOrChannelOrDevice)
        {
            this.SymbolName = _symbolname;

            this.DummyEntry = false;
        }

        /// <summary>
        /// Used only by Clone, which sets each copied field itself. None of the public
        /// constructor's defaults run.
        /// </summary>
        private CSymbolGridItemPhys(CICSDrv driver, CICSFormMain parent)
            : base(driver, parent)
        {
        }

        /// <summary>
        /// Used only for the static dummy instance.
        /// </summary>
        private CSymbolGridItemPhys()
            : base()
        {
        }

        #region Properties

        public ushort TxrLen { get; set; }

        [Browsable(false)]
        public uint DbHandle { get; set; }

        public uint LinkBackward
        {
            get
            {
                return this.linkBackward;
            }
            set
            {
                this.linkBackward = value;
            }
        }
        public uint LinkForward
        {
            get
            {
                return this.linkForward;
            }
            set
            {
                this.linkForward = value;
            }
        }

        public bool HasICSDrvCounterpart
        {
            get
            {
                return this.hasICSDrvCounterpart;
            }
            set
            {
                this.hasICSDrvCounterpart = value;
            }

        }

        public String SymbolName
        {
            get
            {
                return symbolName;
            }
            set
            {
                this.symbolName = value;
                OnPropertyChanged("SymbolName");
            }
        }

        public Image ValidityIcon
        {
            get
            {
                // Derived from IsValid on each read. Setting IsValid raises no change event, so a
                // bound view shows a new icon only when it reads the property again.
                if (this.IsValid)
                {
                    return IconsSymbolEditor.OK;
                }
                else
                {
                    return IconsSymbolEditor.Warning;
                }
            }
        }

        public bool IsValid { get; set; }

        public EValueType ValueType
        {
            get
            {
                return this.valueType;
            }
            set
            {
                this.valueType = value;
                OnPropertyChanged("ValueType");
            }
        }

        public EEguType EguType
        {
            get
            {
                return eguType;
            }
            set
            {
                // Only a real change updates the text, and the looked-up name goes through
                // EguTypeStr, which raises the change event. If the lookup yields null, EguTypeStr
                // ignores it and the previous text stays.
                if (this.eguType != value)
                {
                    this.eguType = value;
                    string temp;
                    CICSDrvSymbol.EguTypeString_Dictionary.TryGetValue(this.eguType, out temp);
                    this.EguTypeStr = temp;
                }
            }
        }

        public String EguTypeStr
        {
            get
            {
                return this.eguTypeStr;
            }
            set
            {
                if ((value != null) && (this.eguTypeStr != value))
                {
                    this.eguTypeStr = value;

                    // Writes the enum field directly through the out parameter instead of the
                    // EguType property, so the two setters do not call each other in a loop.
                    CICSDrvSymbol.EguTypeString_Dictionary.TryGetKey(value, out this.eguType);
                    OnPropertyChanged("EguTypeStr");
                }
            }
        }

        public UInt32 DeviceHandle
        {
            get
            {
                return deviceHandle;
            }
            set
            {
                this.deviceHandle = value;
            }
        }

        public CICSDrvChannel ChannelObject
        {
            get
            {
                return channelObject;
            }
            set
            {
                // Reassigning the same channel raises nothing. Any different value, null included,
                // marks the channel as defined.
                if (this.channelObject != value)
                {
                    this.channelObject = value;
                    this.channelIsDefined = true;
                    OnPropertyChanged("ChannelObject");
                }
            }
        }

        public CICSDrvDevice DeviceObject
        {
            get
            {
                return deviceObject;
            }
            set
            {
                // The new device's Name is read right away, so a non-null device is expected here.
                // deviceName and deviceIsDefined follow it.
                if (this.deviceObject != value)
                {
                    this.deviceObject = value;

                    this.deviceName = this.deviceObject.Name;
                    this.deviceIsDefined = true;
                    OnPropertyChanged("DeviceObject");
                }
            }
        }

        public String DeviceName
        {
            // readonly, modify property via deviceObject
            get
            {
                // Assignments below are discarded. The value comes from deviceObject, or is an
                // empty string when no device is set.
                return (deviceObject != null) ? deviceObject.Name : String.Empty;
            }
            set
            {
                return;
            }
        }

        public CICSDrvChannel.ECommWayFlags_t CommWayFlag
        {
            get
            {
                return commWayFlag;
            }
            set
            {
                this.commWayFlag = value;
            }
        }

        public uint DataBlockHandle
        {
            get
            {
                return dataBlockHandle;
            }
            set
            {
                this.dataBlockHandle = value;
            }
        }

        public CICSDrvDataBlock DataBlockObject
        {
            get
            {
                return dataBlockObject;
            }
            set
            {
                this.dataBlockObject = value;
            }
        }

        public String DataBlockName
        {
            // readonly, modify property via dataBlockObject
            get
            {
                // Same pattern as DeviceName: the name follows dataBlockObject, and writes are
                // discarded.
                return (dataBlockObject != null) ? dataBlockObject.Name : String.Empty;
            }
            set
            {
                return;
            }
        }

        public String PhysAddress
        {
            get { return physAddress; }

            set
            {
                physAddress = value;
                // suppressCallOfPropertyChanged, inherited from the base class, lets callers
                // change the address without notifying.
                if (suppressCallOfPropertyChanged != true)
                {
                    OnPropertyChanged("PhysAddress");
                }
            }
        }

        public String FullAddress
        {
            get
            {
                String temp = String.Empty;

                // Example: deviceName PLC1 and physAddress MW20 give PLC1:MW20. If deviceName was
                // never set, the result starts with the colon.
                if (isControlTagAddress)
                    temp = CICSDrv.CONTROLTAG_ADDRESS_IDENTIFIER;
                else
                    temp = deviceName + ":" + physAddress;

                return temp;
            }
            set
            {
                //split full address into separate properties
                SplitFullAddress(value);


            }

        }

        public CICSDrvDataBlock.EMemArea_t MemAreaNum
        {
            get
            {
                return memAreaNum;
            }
            set
            {
                this.memAreaNum = value;
                // Reverse lookup from enum to name fills the text. This setter marks the area as
                // defined but raises no change event.
                CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetKey(this.memAreaNum, out this.memAreaStr);
                this.memAreaIsDefined = true;
            }
        }
        public String MemAreaStr
        {
            get
            {
                return memAreaStr;
            }
            set
            {
                // Null and unchanged text are ignored. The text is stored before it is checked, so
                // a name that maps to MA_Invalid is kept as memAreaStr while memAreaNum keeps its
                // old value. An event is raised only when the numeric area changes or is set for
                // the first time.
                if ((value != null) && (memAreaStr != value))
                {
                    this.memAreaStr = value;

                    ICSDrvClassLibrary.CICSDrvDataBlock.EMemArea_t enumValue;
                    CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetValue(this.memAreaStr, out enumValue);

                    if (enumValue != CICSDrvDataBlock.EMemArea_t.MA_Invalid)
                    {
                        if (!this.memAreaIsDefined || this.memAreaNum != enumValue)
                        {
                            this.memAreaNum = enumValue;
                            this.memAreaIsDefined = true;
                            OnPropertyChanged("MemAreaStr");
                        }
                    }
                }
            }
        }

        public UInt32 ArraySize
        {
            get
            {
                return arraySize;
            }
            set
            {
                this.arraySize = value;
                // Re-assigns the current data type to rebuild the display text, whose array format
                // receives arraySize - 1. An array of 10 gives 9, the last zero-based index. With
                // 0, the unsigned subtraction wraps to 4294967295.
                this.DataTypeNum = dataTypeNum;
                OnPropertyChanged("ArraySize");
            }
        }
        public UInt32 StringLen
        {
            get
            {
                return stringLen;
            }
            set
            {
                this.stringLen = value;
                // Rebuilds the display text because the string type's format takes stringLen, as
                // in the egu_X branch of DataTypeNum.
                this.DataTypeNum = dataTypeNum;
                OnPropertyChanged("StringLen");
            }
        }

        public UInt32 DbNo
        {
            get
            {
                return dbNo;
            }
            set
            {
                this.dbNo = value;
                // Marks the DB number as given, which IsAddressFullyDefined requires for the MA_DB
                // memory area.
                this.dbNoIsDefined = true;
                OnPropertyChanged("DbNo");

            }
        }

        public uint ByteIndex
        {
            get
            {
                return byteIndex;
            }
            set
            {
                this.byteIndex = value;
                // Marks the byte index as given. IsAddressFullyDefined requires it for every
                // memory area.
                this.byteIndexIsDefined = true;
                OnPropertyChanged("ByteIndex");

            }
        }
        public uint ByteIndexMin
        {
            get
            {
                return byteIndexMin;
            }
            set
            {
                // The limits are only stored; ByteIndex and BitNo are not checked against them in
                // this class.
                this.byteIndexMin = value;
            }
        }
        public uint ByteIndexMax
        {
            get
            {
                return byteIndexMax;
            }
            set
            {
                this.byteIndexMax = value;
            }
        }

        public uint BitNo
        {
            get
            {
                return bitNo;
            }
            set
            {
                this.bitNo = value;
                // bitNoIsDefined is tracked, but neither completeness check reads it.
                this.bitNoIsDefined = true;
                OnPropertyChanged("BitNo");
            }
        }

        public uint BitNoMax
        {
            get
            {
                return bitNoMax;
            }
            set
            {
                this.bitNoMax = value;
            }
        }

        public CICSDrv.EDataTypeNum_t DataTypeNum
        {
            get
            {
                return dataTypeNum;
            }

            set
            {
                String tempStr = "";
                // Every assignment rebuilds dataTypeString from eguType, valueType, arraySize and
                // stringLen, so those must be current first. The ArraySize and StringLen setters
                // call this again for that reason.
                dataTypeNum = value;

                // String types: the name's format item receives stringLen. A null name skips
                // formatting and is stored as is.
                if (this.eguType == EEguType.egu_X)
                {
                    CICSDrv.StringDataType_Name2NumDictionary.TryGetKey(dataTypeNum, out tempStr);
                    if (tempStr != null)
                    {
                        tempStr = String.Format(tempStr, this.stringLen);
                    }

                }
                else if (this.eguType == EEguType.egu_D || (this.eguType == EEguType.egu_0 && (((UInt32)dataTypeNum & 0x00000004) > 0))) //bool or Bit in EDataTypeNum_t
                {                   
                    // Digital types include egu_0 types with bit 0x4 set. This test comes before
                    // the analog one, so such a type is shown as digital even if IsAnalogType
                    // would also accept it. Arrays look up the name under the type with bit 0x0100
                    // set, so 0x0004 becomes 0x0104, and format in arraySize - 1.
                    if (this.valueType == EValueType.isArray)
                    {
                        CICSDrv.DigitalDataType_Name2NumDictionary.TryGetKey((dataTypeNum | (CICSDrv.EDataTypeNum_t)0x0100), out tempStr);
                        tempStr = String.Format(tempStr, this.arraySize - 1);
                    }
                    else
                    {
                        CICSDrv.DigitalDataType_Name2NumDictionary.TryGetKey(dataTypeNum, out tempStr);
                    }

                }
                else if (this.eguType == EEguType.egu_A || (this.eguType == EEguType.egu_0 && CICSDrv.IsAnalogType(dataTypeNum)))
                {
                    // Analog types pick the scalar or array table by valueType. Any other value
                    // type yields Undefined.
                    if (this.valueType == EValueType.single)
                    {
                        CICSDrv.AnalogScalarDataType_Name2NumDictionary.TryGetKey(dataTypeNum, out tempStr);
                    }
                    else if (this.valueType == EValueType.isArray)
                    {
                        CICSDrv.AnalogArrayDataType_Name2NumDictionary.TryGetKey(dataTypeNum, out tempStr);
                        tempStr = String.Format(tempStr, this.arraySize - 1);
                    }
                    else
                    {
                        tempStr = "Undefined"; //for debug, shouldn't occur
                    }
                }
                else
                {
                    tempStr = "Undefined"; //for debug, shouldn't occur
                }

                // dataTypeIsDefined and the change event follow even when the text is Undefined or
                // null.
                this.dataTypeString = tempStr;
                dataTypeIsDefined = true;
                OnPropertyChanged("DataTypeNum");
            }
        }

        public String DataTypeString        // display in symbol grid
        {
            get
            {
                return this.dataTypeString;
            }
            // Writes are discarded; the text only changes through DataTypeNum.
            set
            {
            }
        }

        public String DataTypeElementary
        {
            get
            {
                // Single values reuse the display text. Otherwise the name comes from the analog
                // scalar table for dataTypeNum, so no array size is formatted into it.
                if(this.valueType == EValueType.single)
                {
                    return this.dataTypeString;
                }
                else
                {
                    string tempStr = "";
                    CICSDrv.AnalogScalarDataType_Name2NumDictionary.TryGetKey(this.dataTypeNum, out tempStr);
                    return tempStr;
                }
            }
        }

        public bool IsDataTypeSelectionAllowed          // data type cannot be changed from inside the gridview
        {
            get
            {
                return this.isDataTypeSelectionAllowed;
            }
            set
            {
                this.isDataTypeSelectionAllowed = value;
            }
        }


        public String TooltipText
        {
            get
            {
                return this.tooltipText;
            }
            set
            {
                this.tooltipText = value;
            }
        }

        public Object CurrentValue
        {
            get
            {
                // Arrays are joined with comma and space, so int[] {1, 2, 3} reads as 1, 2, 3. An
                // array type not listed below returns an empty string. Non-arrays, and null, are
                // returned unchanged.
                if (currentValue != null && currentValue.GetType().IsArray)
                {
                    string tempString = "";
                    switch (currentValue)
                    {
                        case bool[] tempArray:
                            tempString = string.Join(", ", (currentValue as bool[]));
                            break;
                        case byte[] tempArray:
                            tempString = string.Join(", ", (currentValue as byte[]));
                            break;
                        case char[] tempArray:
                            tempString = string.Join(", ", (currentValue as char[]));
                            break;
                        case short[] tempArray:
                            tempString = string.Join(", ", (currentValue as short[]));
                            break;
                        case ushort[] tempArray:
                            tempString = string.Join(", ", (currentValue as ushort[]));
                            break;
                        case int[] tempArray:
                            tempString = string.Join(", ", (currentValue as int[]));
                            break;
                        case uint[] tempArray:
                            tempString = string.Join(", ", (currentValue as uint[]));
                            break;
                        case float[] tempArray:
                            tempString = string.Join(", ", (currentValue as float[]));
                            break;
                        case double[] tempArray:
                            tempString = string.Join(", ", (currentValue as double[]));
                            break;
                    }
                    return tempString;
                }
                else
                {
                    return currentValue;
                }
            }
            set
            {
                // Stores the value as given; arrays become text only when read.
                currentValue = value;
                OnPropertyChanged("CurrentValue");
            }
        }

        #endregion

        public bool UpdateSymbolGridItemFromDrvObject(bool showErrorMsgBox)
        {		
            // success is never set to false, so the method returns true on every path. Exceptions
            // are only written to the log viewer.
            bool success = true;

            try
            {
                // A new driver symbol is pointed at this item's handle and filled from the
                // driver's Configuration properties. Nothing is updated if that read returns
                // false.
                CICSDrvSymbol symbol = new CICSDrvSymbol();
                symbol.Handle = (int)this.Handle; 

                if (symbol.GetPropertyValues("Configuration")) //configuration also provided by: HardwareOption, SigCond
                {
                    this.Handle = Handle;
                    
                    // Known address types update validity, value type, EGU type and data type.
                    // Only the standard type goes on to the device, area, index and option fields.
                    // An unknown type keeps the raw address text and marks the item invalid.
                    if (symbol.AddressType != EAddressType.unknown)
                    {
                        this.IsValid = symbol.IsValid;
                        this.ValueType = symbol.ValueType;
                        this.EguType = symbol.EguType;
                        // ValueType and EguType are set before DataTypeNum because the display text depends on
                        // them. ArraySize and StringLen are assigned further down, and their setters
                        // rebuild the text again.
                        this.DataTypeNum = (CICSDrv.EDataTypeNum_t)symbol.DataType;
                        if (symbol.AddressType == EAddressType.standard)
                        {
                            this.DeviceHandle = symbol.DeviceHandle;

                            CICSDrvDevice tempDevice = null;
                            CICSDrvDataBlock tempDataBlock = null;

                            // If no device matches the handle, DeviceObject, CommWayFlag and
                            // DataBlockObject keep their previous values.
                            driver.GetDeviceByHandle(symbol.DeviceHandle, ref tempDevice);
                            if (tempDevice != null)
                            {
                                this.DeviceObject = tempDevice;
                                this.CommWayFlag = tempDevice.Channel.CommWayFlag;
                                tempDevice.GetDataBlockByHandle(symbol.DriverObjectHandle, ref tempDataBlock); //DataBlockObject is set to driver object handle in Configuration retrieval
                                this.DataBlockObject = tempDataBlock;

                            }

                            // Splitting the address may replace deviceName with the device part of
                            // the text.
                            this.FullAddress = symbol.FullAddress;          //must be set before memAreaNum!
                            this.MemAreaNum = symbol.MemArea;
                            this.DbNo = symbol.DBNo;
                            
                            // Only the low 16 bits are kept: 0x00030014 becomes 0x0014, which is
                            // 20.
                            this.ByteIndex = symbol.Index & 0x0000FFFF;
                            this.ByteIndexMin = symbol.IndexMin;
                            this.ByteIndexMax = symbol.IndexMax;
                            this.BitNo = symbol.BitNo & 0x0000FFFF;
                            this.BitNoMax = symbol.BitNoMax;


                            // The ArraySize and StringLen setters rebuild the data type text once
                            // more, now with the loaded size.
                            if (symbol.ValueType == EValueType.isArray)
                                this.ArraySize = symbol.ArraySize;
                            if (symbol.ValueType == EValueType.single && symbol.DataType == (byte)CICSDrv.EDataTypeNum_t.DT_STRING)    //plc only, pc and simulator use DT_STRING256
                                this.StringLen = symbol.StringLen;

                            //Signal condition
                            if (symbol.SigCond != 0)
                            {
                                // Looks up the condition in the base class list by id. The EGU
                                // range and HWO parameters are copied only when it is found;
                                // otherwise an error box is shown if showErrorMsgBox is true.
                                this.SignalCond = CSymbolGridItemBase.SignalCondList.FirstOrDefault(X => X.SigCondId == symbol.SigCond);

                                if (this.SignalCond != null)
                                {
                                    this.EGUMin = symbol.EGUMin;
                                    this.EGUMax = symbol.EGUMax;

                                    this.HwoParam1 = symbol.HwoParam1;
                                    this.HwoParam2 = symbol.HwoParam2;
                                }
                                else
                                {
                                    if (showErrorMsgBox)
                                    {
                                        String errText = String.Format(Properties.Strings.SymbolContainsInvalidSigCond_Error, this.SymbolName, this.PhysAddress);
                                        RadMessageBox.Show(parent, errText, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                                    }
                                }
                            }


                            //Hardware option
                            if (symbol.HardwareOption != 0)
                            {
                                // Runs after the signal condition block, so when both are present,
                                // the HWO parameters set here are the ones kept. DbHandle and
                                // StringLen are taken only for a known hardware option.
                                this.HardwareOption = CSymbolGridItemBase.HardwareOptionList.Find(X => X.HwoId == symbol.HardwareOption);
                                if (HardwareOption != null)
                                {
                                    this.DbHandle = symbol.DriverObjectHandle;
                                    this.StringLen = symbol.StringLen;
                                    this.HwoParam1 = symbol.HwoParam1;
                                    this.HwoParam2 = symbol.HwoParam2;
                                }
                                else    //symbol not defined in database, don't support any hw-options available in db
                                {
                                    // HardwareOption stays null here, and only the listed codes
                                    // keep their parameters. For 128 and 129, HwoParam1 is set to
                                    // the code itself. Any other code leaves the parameters
                                    // unchanged and reports an error if showErrorMsgBox is true.
                                    switch (symbol.HardwareOption)
                                    {
                                        case 100:       //EGU_TYPE_ANALOG - HWO_EGU_RAW
                                            this.HwoParam1 = symbol.HwoParam1;
                                            this.HwoParam2 = symbol.HwoParam2;
                                            break;
                                        case 124:       //EGU_TYPE_ANALOG - HWO_EGU_INT_5
                                            this.HwoParam1 = symbol.HwoParam1;
                                            this.HwoParam2 = symbol.HwoParam2;
                                            break;
                                        case 101:       //EGU_TYPE_ANALOG - HWO_EGU_NORM_01
                                            this.HwoParam1 = symbol.HwoParam1;
                                            this.HwoParam2 = symbol.HwoParam2;
                                            break;
                                        case 128:
                                            this.HwoParam1 = 128;       //EGU_TYPE_BINARY - HWO_EGU_RETAIN
                                            this.HwoParam2 = symbol.HwoParam2;
                                            break;
                                        case 129:
                                            this.HwoParam1 = 129;       //EGU_TYPE_BINARY - HWO_EGU_EVENT
                                            this.HwoParam2 = symbol.HwoParam2;
                                            break;
                                        default:
                                            if (showErrorMsgBox)
                                            {
                                                String errText = String.Format(Properties.Strings.SymbolContainsInvalidHardOpt_Error, this.SymbolName, this.PhysAddress);
                                                RadMessageBox.Show(parent, errText, "", MessageBoxButtons.OK, RadMessageIcon.Error);
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The driver's full address text is kept as PhysAddress without splitting
                        // it into device and address.
                        this.PhysAddress = symbol.FullAddress;
                        this.IsValid = false; //additions set by ICSDrvSymbol constructor
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends the update where it occurs. Fields already assigned keep their
                // new values.
                CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), e);
            }

            return success;
        }

        /// <summary>
        /// The copy is shallow. deviceObject, dataBlockObject, signalCond and hardwareOption are
        /// shared references. channelObject, linkBackward, linkForward,
        /// hasICSDrvCounterpart, isDataTypeSelectionAllowed, tooltipText, currentValue and TxrLen
        /// are not copied, so they keep their constructor defaults. Fields are written directly, so
        /// no change events are raised.
        /// </summary>
        public override CSymbolGridItemBase Clone()
        {
            CSymbolGridItemPhys clone;
            // The private constructor runs none of the public constructor's defaults. Fields not
            // copied below keep their type defaults or whatever the base constructor sets.
            clone = new CSymbolGridItemPhys(driver, parent);

            clone.IsValid = this.IsValid;
            
            clone.dataTypeNum = this.dataTypeNum;
            clone.dataTypeString = this.dataTypeString;
            clone.dataTypeIsDefined = this.dataTypeIsDefined;
            clone.valueType = this.valueType;
            clone.eguType = this.eguType;
            clone.eguTypeStr = this.eguTypeStr;
            clone.channelHandle = this.channelHandle;
            clone.channelIsDefined = this.channelIsDefined;
            clone.deviceHandle = this.deviceHandle;
            clone.deviceObject = this.deviceObject;
            clone.deviceName = this.deviceName;                         
            clone.deviceIsDefined = this.deviceIsDefined;
            clone.commWayFlag = this.commWayFlag;
            clone.dataBlockHandle = this.dataBlockHandle;
            clone.dataBlockObject = this.dataBlockObject;                        
            clone.symbolName = this.symbolName;
            clone.physAddress = this.physAddress;
            clone.isControlTagAddress = this.isControlTagAddress;
            clone.memAreaNum = this.memAreaNum;
            clone.memAreaStr = this.memAreaStr;
            clone.memAreaIsDefined = this.memAreaIsDefined;            
            clone.byteIndex = this.byteIndex;
            clone.byteIndexMin = this.byteIndexMin;
            clone.byteIndexMax = this.byteIndexMax;
            clone.byteIndexIsDefined = this.byteIndexIsDefined;
            clone.arraySize = this.arraySize;
            clone.stringLen = this.stringLen;

            clone.dbNo = this.dbNo;
            clone.dbNoIsDefined = this.dbNoIsDefined;

            clone.bitNo = this.bitNo;
            clone.bitNoMax = this.bitNoMax;
            clone.bitNoIsDefined = this.bitNoIsDefined;

            clone.signalCond = this.signalCond;
            clone.signalCondId =this.signalCondId;
            clone.hardwareOption = this.hardwareOption;
            clone.suppressCallOfPropertyChanged = this.suppressCallOfPropertyChanged;
            clone.handle = this.handle;

            clone.eguMin = this.eguMin;
            clone.eguMax = this.eguMax;
            clone.hwoParam1 = this.hwoParam1;
            clone.hwoParam2 = this.hwoParam2;

            clone.deadbandAbs = this.deadbandAbs;

            clone.DbHandle = this.DbHandle;

            return clone;
        }

        public override string GetPropertyErrorMsg(CICSDrvSymbolBase symbol)
        {
            string tempErrorMsg = null;
            
            // Returns null when the driver reported no property errors. Only the first error is
            // used: %1 and %2 in its message become format items for the symbol name and full
            // address, so Symbol %1 at %2 turns into Symbol Motor at PLC1:MW20.
            if((symbol.PropertiesWithErrors != null) && (symbol.PropertiesWithErrors.Count > 0))
            {
                tempErrorMsg = parent.GetICSDrvErrorMessage(symbol.PropertiesWithErrors[0]);
                tempErrorMsg = tempErrorMsg.Replace("%1", "{0}");
                tempErrorMsg = tempErrorMsg.Replace("%2", "{1}");
                tempErrorMsg = String.Format(tempErrorMsg, this.SymbolName, this.FullAddress);
            }
            
            return tempErrorMsg;
        }

        //check if all required properties for PLC compile are satisfied, AS startup would fail otherwise
        /// <summary>
        /// Check if all properties are defined in order to test the addresses successfully on a PLC (hand-compile shouldn't fail due to missing properties)
        /// </summary>
        /// <returns></returns>
        public Boolean IsFullyDefined()
        {

            // The nested checks amount to device, memory area and data type all being defined.
            // dataTypeIsDefined is already true for items from the public constructors, because
            // their ArraySize assignment runs the DataTypeNum setter.
            Boolean allDefined = true;

            if (deviceIsDefined)
            {
                if (memAreaIsDefined)
                {
                    if (dataTypeIsDefined)
                    { }
                    else
                    {
                        allDefined = false;
                    }
                }
                else
                {
                    allDefined = false;
                }
            }
            else
            {
                allDefined = false;
            }

            return allDefined;
        }

        //check if all address properties are defined
        public Boolean IsAddressFullyDefined()
        {
            Boolean allDefined = true;

            // The DB number is required only for the MA_DB area, and the byte index for all areas.
            // Device and bit number are not checked here.
            if (memAreaNum == CICSDrvDataBlock.EMemArea_t.MA_DB)
            {
                if (!dbNoIsDefined)
                    allDefined = false;
            }

            if (!byteIndexIsDefined)                
                allDefined = false;     

            return allDefined;
        }

        private void SplitFullAddress(String fullAddress)
        {
            // Needs a colon with text on both sides; otherwise nothing changes, not even
            // isControlTagAddress. The split is at the first colon, so PLC1:MW20 gives device PLC1
            // and address MW20, and any later colons stay in the address.
            if (fullAddress != null && fullAddress.Length > 0 && fullAddress.IndexOf(':') >= 0)
            {
                String tempDevice = fullAddress.Substring(0, fullAddress.IndexOf(':'));
                String tempPhysAddress = fullAddress.Substring(fullAddress.IndexOf(':') + 1);
                if (!String.IsNullOrEmpty(tempDevice) && !String.IsNullOrEmpty(tempPhysAddress))
                {
                    // A device part starting with '!' marks a control tag. The whole text is kept
                    // as physAddress, and deviceName is left unchanged.
                    if (tempDevice.StartsWith("!"))
                    {
                        this.isControlTagAddress = true;
                        physAddress = fullAddress;
                    }
                    else
                    {
                        this.isControlTagAddress = false;
                        this.deviceName = tempDevice;
                        physAddress = tempPhysAddress;
                    }
                }
            }
        }
    }
}
