using System.ComponentModel;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ErrorPanel.xaml
    /// </summary>
    public partial class ErrorPanel : UserControl, INotifyPropertyChanged
    {
        private string errorText;
        
        /// <summary>
        /// Constructor for Error panel
        /// </summary>
        public ErrorPanel()
        {
            this.InitializeComponent();
            // Only the text block binds to this control, so ErrorText is the sole bound property.
            _Text_Block_Error.DataContext = this;
        }

        /// <summary>
        /// Gets or sets the text that is to be displayed in the error panel.
        /// </summary>
        public string ErrorText
        {
            get
            {
                return this.errorText;
            }
            set
            {
                this.errorText = value;
                // The change is raised on every set, even when the value is unchanged.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ErrorText"));
                }
            }
        }

        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
