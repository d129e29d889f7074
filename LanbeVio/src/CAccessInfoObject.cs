/*
 * Holds a byte index, an access time, a poll mode from the driver library, a 16-bit quality word
 * and two labelling settings as one bindable object. Setters of the first four properties store
 * the new value and then raise PropertyChanged with the property's name, so bound views refresh.
 * IsLabled and LabelPos change without any notification.
 */
using System.ComponentModel;

namespace LanbeVio
{
    public class CAccessInfoObject : INotifyPropertyChanged
    {
        public enum ELabelPos
        {
            normal = 0,
            high = 1,
            low = 2
        }

        /// <summary>
        /// Sets the fields directly, so no PropertyChanged is raised during construction. The
        /// object starts unlabelled, and LabelPos is left at its zero default, normal.
        /// </summary>
        public CAccessInfoObject(int _byteIndex, byte _accessTime, ICSDrvClassLibrary.CICSDrvDataBlockPolled.EPoolMode_t _pollMode, ushort _qualityWord)
        {
            byteIndex = _byteIndex;
            accessTime = _accessTime;
            pollMode = _pollMode;
            qualityWord = _qualityWord;
            isLabled = false;
        }

        /// <summary>
        /// Raised by the ByteIndex, AccessTime, PollMode and QualityWord setters. It is raised even
        /// when the new value equals the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private int byteIndex;
        public int ByteIndex
        {
            get
            {
                return byteIndex;
            }
            set
            {
                byteIndex = value;
                this.OnPropertyChanged("ByteIndex");
            }
        }

        private byte accessTime;
        public byte AccessTime
        {
            get
            {
                return accessTime;
            }
            set
            {
                accessTime = value;
                this.OnPropertyChanged("AccessTime");
            }
        }

        private ICSDrvClassLibrary.CICSDrvDataBlockPolled.EPoolMode_t pollMode;
        public ICSDrvClassLibrary.CICSDrvDataBlockPolled.EPoolMode_t PollMode
        {
            get
            {
                return pollMode;
            }
            set
            {
                pollMode = value;
                this.OnPropertyChanged("PollMode");
            }
        }

        private ushort qualityWord;
        public ushort QualityWord
        {
            get
            {
                return qualityWord;
            }
            set
            {
                qualityWord = value;
                this.OnPropertyChanged("QualityWord");
            }
        }

        private bool isLabled;
        /// <summary>
        /// Unlike the four properties above, this setter raises no PropertyChanged, so a bound view
        /// will not see the change until it reads the value again.
        /// </summary>
        public bool IsLabled
        {
            get
            {
                return isLabled;
            }
            set
            {
                isLabled = value;
            }
        }

        private ELabelPos labelPos;
        /// <summary>
        /// Also stored without notification. The enum maps normal, high and low to 0, 1 and 2.
        /// </summary>
        public ELabelPos LabelPos
        {
            get
            {
                return labelPos;
            }
            set
            {
                labelPos = value;
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is raised only if it has subscribers. Each name passed in must match a
            // property name exactly, or bindings to that property will not refresh.
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
