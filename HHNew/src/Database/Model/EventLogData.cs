/*
 * Wraps an EventLog with a display label and a check flag that raises PropertyChanged, so bound
 * views see selection changes.
 */
using System.ComponentModel;

namespace HHNew.Database.Model
{
    public class EventLogData : INotifyPropertyChanged
    {
        bool isCheck;

        public bool IsChecked
        {
            get
            {
                return this.isCheck;
            }
            set
            {
                // Setting the same value is skipped, so listeners hear only real changes.
                if (value != this.isCheck)
                {
                    this.isCheck = value;
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }

        public string EventNumber
        {
            get;
            set;
        }

        public EventLog EventLogInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Starts with a new EventLog and leaves EventNumber null.
        /// </summary>
        public EventLogData()
        {
            this.EventLogInfo = new EventLog();
        }

        public EventLogData(int number, EventLog evt)
        {
            // A number of 3 gives the label "#3".
            this.EventNumber = "#" + number;
            this.EventLogInfo = evt;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string prop)
        {
            // The event is null when nothing has subscribed, and this check skips raising it in
            // that case.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
    }
}
