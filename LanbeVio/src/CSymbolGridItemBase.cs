using System.Collections.Generic;
using System.ComponentModel;
using ICSDrvClassLibrary;

namespace LanbeVio
{
    /// <summary>
    /// Base of the symbol table rows: the driver and main form the row belongs to, the symbol's
    /// handle and its signal conditioning and hardware option with their parameters, and the
    /// change notification the grid binds to. The condition and option lists are those of the
    /// driver loaded last (CUserControlDrvSymbols fills them).
    /// </summary>
    public abstract class CSymbolGridItemBase : INotifyPropertyChanged
    {
        public static List<CSigCondEntry> SignalCondList { get; set; } = new List<CSigCondEntry>();
        public static List<CHwoEntry> HardwareOptionList { get; set; } = new List<CHwoEntry>();

        protected CICSDrv driver;
        protected CICSFormMain parent;

        protected uint handle;
        protected CICSDrv.EDataTypeNum_t dataTypeNum;
        protected CSigCondEntry signalCond;
        protected uint signalCondId;
        protected CHwoEntry hardwareOption;
        protected double eguMin;
        protected double eguMax;
        protected double hwoParam1;
        protected double hwoParam2;
        protected double deadbandAbs;
        protected bool suppressCallOfPropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        protected CSymbolGridItemBase()
        {
        }

        protected CSymbolGridItemBase(CICSDrv driver, CICSFormMain parent)
        {
            this.driver = driver;
            this.parent = parent;
        }

        /// <summary>
        /// The placeholder row of an empty table.
        /// </summary>
        [Browsable(false)]
        public bool DummyEntry { get; set; }

        /// <summary>
        /// While set, the address setter raises no PropertyChanged (bulk loading).
        /// </summary>
        [Browsable(false)]
        public bool SuppressCallOfPropertyChanged
        {
            get { return suppressCallOfPropertyChanged; }
            set { suppressCallOfPropertyChanged = value; }
        }

        [Browsable(false)]
        public uint Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        public CSigCondEntry SignalCond
        {
            get { return signalCond; }
            set
            {
                signalCond = value;
                signalCondId = (value != null) ? value.SigCondId : 0;
                OnPropertyChanged("SignalCondName");
            }
        }

        public string SignalCondName
        {
            get { return (signalCond != null) ? signalCond.SigCondName : string.Empty; }
        }

        public CHwoEntry HardwareOption
        {
            get { return hardwareOption; }
            set
            {
                hardwareOption = value;
                OnPropertyChanged("HardwareOptionName");
            }
        }

        public string HardwareOptionName
        {
            get { return (hardwareOption != null) ? hardwareOption.HwoName : string.Empty; }
        }

        public double EGUMin
        {
            get { return eguMin; }
            set { eguMin = value; OnPropertyChanged("EGUMin"); }
        }

        public double EGUMax
        {
            get { return eguMax; }
            set { eguMax = value; OnPropertyChanged("EGUMax"); }
        }

        public double HwoParam1
        {
            get { return hwoParam1; }
            set { hwoParam1 = value; OnPropertyChanged("HwoParam1"); }
        }

        public double HwoParam2
        {
            get { return hwoParam2; }
            set { hwoParam2 = value; OnPropertyChanged("HwoParam2"); }
        }

        public double DeadbandAbs
        {
            get { return deadbandAbs; }
            set { deadbandAbs = value; OnPropertyChanged("DeadbandAbs"); }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A copy of the row (the copy and paste of the symbol table inserts copies).
        /// </summary>
        public abstract CSymbolGridItemBase Clone();

        /// <summary>
        /// The driver's text for the first property of the symbol that has an error.
        /// </summary>
        public abstract string GetPropertyErrorMsg(CICSDrvSymbolBase symbol);
    }
}
