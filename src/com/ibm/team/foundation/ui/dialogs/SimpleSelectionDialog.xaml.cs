/*
 * Dialog that shows a SelectionListBoxControl in selectionGrid, sized to the width and height the
 * caller gives, and registers itself as the button panel's action handler. The action button is
 * enabled only while an item is selected, and a double-click on an item runs PerformAction.
 * Callers and subclasses add elements to row 1 of radioGrid through SetDialogContent and read the
 * choice through GetSelectedItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.resources;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.usercontrols;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Interaction logic for SimpleSelectionDialog.xaml
    /// </summary>
    public partial class SimpleSelectionDialog : RTCDialog
    {
        /// <summary>
        /// Created during construction by InitializeUserControl; GetSelectedItem, GetListBox and
        /// SetInitialFocus all read through it.
        /// </summary>
        public SelectionListBoxControl selectionListBoxControl;

        #region Constructor

        public SimpleSelectionDialog(DependencyObject parent, string dialogTitle,
                                                    List<SelectionListItem> itemsToDisplay,
                                                    int width, int height)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            WPFUtil.ParentToWin32Window(parent, this);

            InitializeDialogControls(dialogTitle, itemsToDisplay);
        }

        /// <summary>
        /// Constructor with a message that tells what to select; it is shown below the list.
        /// </summary>
        public SimpleSelectionDialog(DependencyObject parent, string dialogTitle, string message,
                                                    List<SelectionListItem> itemsToDisplay,
                                                    int width, int height)
            : this(parent, dialogTitle, itemsToDisplay, width, height)
        {
            // This runs after the chained constructor, so radioGrid and the list already exist
            // when the message is added.
            SetDialogContent(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
        }

        /// <summary>
        /// Constructor with a boolean flag to hide radioGrid for the contributor picker.
        /// </summary>
        public SimpleSelectionDialog(DependencyObject parent, string dialogTitle,
                                                    List<SelectionListItem> itemsToDisplay,
                                                    int width, int height, bool hideRadioGrid)
        {
            InitializeComponent();
            this.Width = width;
            this.Height = height;
            WPFUtil.ParentToWin32Window(parent, this);

            InitializeDialogControls(dialogTitle, itemsToDisplay);

            // Collapsed removes radioGrid from the layout entirely, so anything added through
            // SetDialogContent is hidden as well.
            if (hideRadioGrid)
            {
                radioGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                radioGrid.Visibility = Visibility.Visible;
            }

        }

        #endregion


        /// <summary>
        /// Returns the item selected in the list
        /// </summary>
        public SelectionListItem GetSelectedItem()
        {
            // Returns null while nothing is selected, the same state in which the action button is
            // disabled.
            return selectionListBoxControl.GetSelectedItem();
        }

        #region Handlers

        public void SetInitialFocus()
        {
            selectionListBoxControl.Focus();
        }

        public ListBox GetListBox()
        {
            // Returns the inner WPF ListBox, so handlers attached to it receive the list's own
            // double-click and selection events.
            return selectionListBoxControl.listBox;
        }

        public void SetDialogContent(System.Windows.FrameworkElement extraContent)
        {
            // Every element is placed in row 1 of radioGrid; a second call adds another child to
            // that same row.
            Grid.SetRow(extraContent, 1);
            radioGrid.Children.Add(extraContent);
        }

        #endregion

        #region Helpers

        private void InitializeDialogControls(string dialogTitle, List<SelectionListItem> itemsToDisplay)
        {
            Title = dialogTitle;
            InitializeButtonPanel();
            InitializeUserControl(itemsToDisplay);
        }

        private void InitializeButtonPanel()
        {
            ButtonPanel.SetActionHandler(this);
            // The action button stays disabled until a SelectionChanged reports a selected item.
            ButtonPanel.EnableActionButton = false;
            ButtonPanel.EnableCancelButton = true;
        }

        private void InitializeUserControl(List<SelectionListItem> itemsToDisplay)
        {
            selectionListBoxControl = new SelectionListBoxControl(itemsToDisplay, false);

            // GetListBox reads selectionListBoxControl, so that field must be assigned on the line
            // above first.
            GetListBox().MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(selectionListBox_MouseDoubleClick);
            GetListBox().SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(selectionListBox_SelectionChanged);
            selectionGrid.Children.Add(selectionListBoxControl);
            // Focus is requested only after the control has been added to selectionGrid.
            SetInitialFocus();
        }

        private void selectionListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element that was hit, so the loop climbs parents
            // until it reaches the item container.
            DependencyObject rep = (DependencyObject)e.OriginalSource;

            // iteratively traverse the visual tree up to find a ListBoxItem
            while (rep != null && !(rep is ListBoxItem))
            {
                rep = VisualTreeHelper.GetParent(rep);
            }

            // A double-click that does not land inside an item, such as on empty space below the
            // last row, reaches null and does nothing.
            if (rep == null)
                return;

            // a ListBoxItem was found, indicating that the user double-clicked on an ListBoxItem in the list box, equivalent to clicking OK
            PerformAction();
        }

        private void selectionListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A null selection disables the action button again, for example when the selection is
            // cleared.
            ButtonPanel.EnableActionButton = (selectionListBoxControl.GetSelectedItem() == null) ? false : true;
        }

        #endregion
    }
}
