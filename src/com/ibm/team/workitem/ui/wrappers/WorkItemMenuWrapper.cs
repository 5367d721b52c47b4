using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// An entry of the project area selection menu or combo box: the project area or repository it
    /// stands for, its label and icon, and the handler to run when it is picked.
    /// </summary>
    public class WorkItemMenuWrapper : INotifyPropertyChanged
    {
        private Image icon;

        public WorkItemMenuWrapper(object describingObject, string displayName, Image icon, RoutedEventHandler menuClickedEventHandler)
        {
            DescribingObject = describingObject;
            DisplayName = displayName;
            this.icon = icon;
            MenuClickedEventHandler = menuClickedEventHandler;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ProjectAreaWorkingCopy or ITeamRepository of the entry.
        /// </summary>
        public object DescribingObject { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// The icon; it marks the selected entry, so it changes when the selection moves.
        /// </summary>
        public Image Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Icon"));
                }
            }
        }

        public RoutedEventHandler MenuClickedEventHandler { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
