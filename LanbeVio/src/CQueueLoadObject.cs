/*
 * Holds an alarm ID with a current and a maximum queue load, each a byte from 0 to 255, as a
 * bindable object. The AlarmID, QueueLoadCurrent and QueueLoadMax setters raise PropertyChanged,
 * but IsLabled changes silently.
 */
using System.ComponentModel;

namespace LanbeVio
{
    public class CQueueLoadObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigns the fields directly, so construction raises no PropertyChanged. Nothing checks
        /// that the current load stays at or below the maximum.
        /// </summary>
        public CQueueLoadObject(int _alarmID, byte _queueLoadCurrent, byte _queueLoadMax)
        {
            alarmID = _alarmID;
            queueLoadCurrent = _queueLoadCurrent;
            queueLoadMax = _queueLoadMax;
            isLabled = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private int alarmID;
        public int AlarmID
        {
            get
            {
                return alarmID;
            }
            set
            {
                alarmID = value;
                this.OnPropertyChanged("AlarmID");
            }
        }

        private byte queueLoadCurrent;
        public byte QueueLoadCurrent
        {
            get
            {
                return queueLoadCurrent;
            }
            set
            {
                queueLoadCurrent = value;
                this.OnPropertyChanged("QueueLoadCurrent");
            }
        }

        private byte queueLoadMax;
        public byte QueueLoadMax
        {
            get
            {
                return queueLoadMax;
            }
            set
            {
                queueLoadMax = value;
                this.OnPropertyChanged("QueueLoadMax");
            }
        }

        private bool isLabled;
        /// <summary>
        /// This setter raises no notification, so a bound view keeps showing the old state.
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

        /// <summary>
        /// The event is raised only when a handler is attached. The name passed in must match the
        /// property name exactly, or the binding will not refresh.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
