/*
 * Base for items shown in a combo box, raising property-change notifications for its icon and
 * supplying a display name from ToString.
 */
using System.ComponentModel;

namespace com.ibm.team.scm.ui.searchdata
{
    public class ComboData : INotifyPropertyChanged
    {
        public ComboData()
        {
        }

        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The interface event forwards to a protected event, so subclasses raise it through
        /// OnPropertyChanged while outside code subscribes only via the interface.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string icon;

        public string Icon
        {
            get { return icon; }
            // Raises the notification even when the new value equals the old one.
            set { icon = value; OnPropertyChanged("Icon"); }
        }

        public string DisplayName
        {
            get
            {
                // Subclasses that declare their own DisplayName hide this one rather than override
                // it, so code holding a ComboData reference still gets ToString.
                return ToString();
            }
        }
    }
}
