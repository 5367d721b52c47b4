/*
 * Wraps a NotificationTrigger as a WPF binding source that exposes its label, enabled state and
 * display styling, and raises PropertyChanged when the enabled state is changed through this
 * wrapper.
 */
using System.Windows.Media;
using System.Windows;

namespace com.ibm.team.foundation.notificationframework
{
    class TriggerLabelProvider : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly NotificationTrigger fTrigger;

        public TriggerLabelProvider(NotificationTrigger trigger)
        {
            fTrigger = trigger;
        }

        public string Label
        {
            get
            {
                return fTrigger.ToLabel();
            }
        }

        public NotificationTrigger Handle
        {
            get
            {
                return fTrigger;
            }
        }

        /// <summary>
        /// Raises change events for both properties because TriggerFontColor is derived from
        /// Enabled; changes made directly on the trigger raise nothing here.
        /// </summary>
        public bool IsTriggerEnabled
        {
            get
            {
                return fTrigger.Enabled;
            }
            set
            {
                fTrigger.Enabled = value;
                OnPropertyChanged("IsTriggerEnabled");
                OnPropertyChanged("TriggerFontColor");
            }
        }

        /// <summary>
        /// Contributed triggers are shown bold, all others normal.
        /// </summary>
        public System.Windows.FontWeight TriggerFontWeight
        {
            get
            {
                if(fTrigger.Contributed)
                {
                    return FontWeights.Bold;
                }
                else
                {
                    return FontWeights.Normal;
                }
            }
        }

        /// <summary>
        /// Gray when the trigger is disabled and black when it is enabled; a new brush is created
        /// on every read.
        /// </summary>
        public SolidColorBrush TriggerFontColor
        {
            get
            {
                if (!fTrigger.Enabled)
                {
                    return new SolidColorBrush(Colors.Gray);
                }
                else return new SolidColorBrush(Colors.Black);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
