/*
 * Pairs a header label with a dropdown that holds one child control, and reports visibility
 * changes through INotifyPropertyChanged for bindings. The constructor sets the label and the
 * initial visibility, then adds the child to the items holder. ShowDropDown keeps the DropDown
 * element and the ShowDropdown property in step, and raises a change only when the element's
 * visibility actually flips.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace com.ibm.team.foundation.ui
{
    public partial class DropdownWithHeader : UserControl, INotifyPropertyChanged
    {
        private bool IsDropDownCreated = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /*
         * Holds the visibility of the drop down control
         */
        public Visibility ShowDropdown { get; private set; }

        /*
         * Holds the drop down header label content
         */
        public string HeaderLabel { get { return DropDownHeader.Content.ToString(); } }

        public Control DropDownMenuControl { get; private set; }

        public MenuItem DropDownMenuItem { get; private set; }

        public DropdownWithHeader(string header, bool showDropDown, Control childControl)
            : base()
        {
            InitializeComponent();

            DropDownHeader.Content = header;
            // Set here without notification. ShowDropDown then tests the DropDown element's own
            // visibility rather than this property, so the element is still updated when the two
            // disagree.
            ShowDropdown = (showDropDown == true) ? Visibility.Visible : Visibility.Collapsed;
            this.ShowDropDown(showDropDown);
            this.DropDownMenuControl = childControl;
            
            DropDownItemsHolder.Items.Add(childControl);
        }

        /*
         * Causes the drop down component to be displayed
         */
        public void ShowDropDown(bool show)
        {
            // Hidden and Collapsed both count as not visible, so show=true from either state makes
            // the element Visible.
            bool isVisible = (this.DropDown.Visibility == Visibility.Visible) ? true : false;
            if (show && !isVisible)
            {
                this.DropDown.Visibility = ShowDropdown = Visibility.Visible;
                OnPropertyChanged("ShowDropdown");
            }
            else if (!show)
            {
                if (isVisible)
                {
                    this.DropDown.Visibility = ShowDropdown = Visibility.Collapsed;
                    OnPropertyChanged("ShowDropdown");
                }
            }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
