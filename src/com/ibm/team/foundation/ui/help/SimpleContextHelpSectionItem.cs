using System.ComponentModel;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// This class extends the INotifyPropertyChanged for our
    /// simple context help manager to bind content to data.
    /// </summary>
    public class SimpleContextHelpSectionItem : INotifyPropertyChanged
    {
        private string sectionHeaderText;
        
        private string sectionText;

        /// <summary>
        /// Gets/Sets the Header of a section.
        /// This will allow updates to property through 
        /// property setter.
        /// </summary>
        public string SectionHeaderText
        {
            set
            {
                sectionHeaderText = value;
                // The string must match both the property name and the XAML binding path, or the
                // bound text stops updating. The event is raised even when the value is unchanged.
                OnPropertyChanged("SectionHeaderText");
            }
            get
            {
                return sectionHeaderText;
            }
        }

        /// <summary>
        /// Gets/Sets the content of a section. 
        /// This will allow updates to property through 
        /// property setter.
        /// </summary>
        public string SectionText
        {
            set
            {
                sectionText = value;
                OnPropertyChanged("SectionText");
            }
            get
            {
                return sectionText;
            }
        }

        /// <summary>
        /// Creates a new SimpleContextHelpSectionItem
        /// </summary>
        /// <param name="header">Header text to be displayed</param>
        /// <param name="content">Section text to be displayed</param>
        public SimpleContextHelpSectionItem(string header, string content)
        {
            // Setting through the properties raises PropertyChanged during construction, before
            // anyone can subscribe. The null check in OnPropertyChanged makes that a no-op.
            SectionHeaderText = header;
            SectionText = content;
        }

        /// <summary>
        /// PropertyChanged event to allow binding
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is implemented explicitly over a protected event, so outside code can
        /// subscribe only through INotifyPropertyChanged, which is how WPF binding attaches.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        /// <summary>
        /// Trigger for PropertyChanged Event.
        /// </summary>
        /// <param name="propertyName">name of the property to be changed</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
