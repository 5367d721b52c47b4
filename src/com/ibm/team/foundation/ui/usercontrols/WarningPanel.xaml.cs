/*
 * Shows a warning message through a text block whose data context is the panel itself, so it binds
 * to WarningText.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for WarningPanel.xaml
    /// </summary>
    public partial class WarningPanel : UserControl, INotifyPropertyChanged
    {
        public WarningPanel()
        {
            InitializeComponent();
            this._Text_Block_Warning.DataContext = this;
        }

        private string warningText;

        [Localizability(LocalizationCategory.Label)]
        public string WarningText
        {
            get { return warningText; }
            set
            {
                this.warningText = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("WarningText"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
