/*
 * A WPF user control that shows a header label above a collapsible drop-down menu holding one
 * caller-supplied child control. The constructor sets the header text, sets visibility through
 * ShowDropDown, and then adds the child to the menu's items. ShowDropDown keeps the ShowDropdown
 * property and the menu element's Visibility in step, and it raises PropertyChanged only when the
 * visibility actually changes, so bindings to ShowDropdown refresh. HeaderLabel reads the header
 * content back as text.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Interaction logic for DropdownWithHeader.xaml
    /// </summary>
    public partial class DropdownWithHeader : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Set in the constructor and by ShowDropDown, together with the menu's Visibility.
        /// </summary>
        public Visibility ShowDropdown { get; private set; }
        private bool IsDropDownCreated = false;

        public string HeaderLabel
        {
            get
            {
                // Returns the text form of the header's content, which the constructor sets from
                // the header argument.
                return DropDownHeader.Content.ToString();
            }
        }

        // Need the control on which the "filter dropdown" is shown
        public Control DropDownMenuControl { get; private set; }
        public MenuItem DropDownMenuItem { get; private set; }

        public DropdownWithHeader(string header, bool showDropDown, Control childControl)
        {
            InitializeComponent();

            // Show the Header Label
            DropDownHeader.Content = header;

            // Show the Drop down
            ShowDropdown = showDropDown ? Visibility.Visible : Visibility.Collapsed;
            // ShowDropDown decides from DropDown.Visibility, not from the property assigned above,
            // so the menu element changes and an event fires only when its current visibility
            // differs from the request.
            ShowDropDown(showDropDown);

            DropDownMenuControl = childControl;
            // The child is stored first, so DropDownMenuControl refers to the same instance that
            // is placed in the menu.
            DropDownItemsHolder.Items.Add(childControl);
        }

        public void ShowDropDown(bool show)
        {
            // Only Visible counts as shown; both Hidden and Collapsed read as not visible.
            bool alreadyVisible = (DropDown.Visibility == Visibility.Visible);

            if (show && !alreadyVisible)
            {
                DropDown.Visibility = ShowDropdown = Visibility.Visible;
                OnPropertyChanged("ShowDropdown");
            }
            else if (!show)
            {
                // Hiding when the menu is already hidden does nothing, so no redundant
                // notification is raised; hiding uses Collapsed, so the menu also leaves the
                // layout.
                if (alreadyVisible)
                {
                    DropDown.Visibility = ShowDropdown = Visibility.Collapsed;
                    OnPropertyChanged("ShowDropdown");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
