/*
 * Shows a modal picker of categories, all with the same icon, and exposes the chosen one through
 * SelectedCategory. The constructor wraps each DTO in a PickerItem, skipping the placeholder entry
 * whose label matches MORE_OPTION. It hands the items to PickerPage, parents the window and
 * subscribes to the picker's events. Selecting an item enables the action button and stores it,
 * and unselecting disables the button and clears it. A double-click stores the item and closes the
 * dialog with a true result. PerformAction reads the selection again before running the base
 * action.
 */
namespace com.ibm.team.workitem.ui.dialogs.categorypicker
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.usercontrols.picker;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.workitem.query.rest.dto;

    /// <summary>
    /// Interaction logic for CategoryPickerDialog.xaml
    /// </summary>
    public partial class CategoryPickerDialog : RTCDialog
    {
        /// <summary>
        /// Null while nothing is selected, and the value the caller reads after the dialog closes.
        /// </summary>
        public UIItemDTO SelectedCategory { get; set;}

        public CategoryPickerDialog(DependencyObject parent, UIItemDTO[] categories)
        {
            InitializeComponent();
            ButtonPanel.SetActionHandler(this);

            List<PickerItem> lstItems = new List<PickerItem>();
            // A null or empty array gives an empty picker rather than failing.
            if (null != categories && categories.Length > 0)
            {
                // The icon is loaded once, and every item shares the same image.
                Uri uri = WorkItemImagePool.GetImageUri("category_obj.gif", "Dialog/");
                BitmapImage image = new BitmapImage(uri);

                PickerItem item;
                foreach (UIItemDTO category in categories)
                {
                    if (!category.Label.Equals(WorkItemUIConstants.MORE_OPTION.Label))
                    {
                        // The text shown comes from Arguments, and the DTO itself is passed in so
                        // the handlers can cast GetSelectedItem back to UIItemDTO.
                        item = new PickerItem(category.Arguments, image, category);
                        lstItems.Add(item);
                    }
                }
            }

            PickerDataContext dataContext = new PickerDataContext(lstItems);

            this.PickerPage.InitPicker(dataContext);
            this.PickerPage.Focus();

            WPFUtil.ParentToWin32Window(parent, this);

            // A double-click closes the dialog directly through DialogResult and does not go
            // through PerformAction.
            this.PickerPage.PickerItemDoubleClicked += this.OnFinish;
            this.PickerPage.PickerItemSelected += this.PerformCategorySelected;
            this.PickerPage.PickerItemUnselected += this.PerformCategoryUnselected;

        }

        private void PerformCategorySelected(object sender, EventArgs e)
        {
            this.ButtonPanel.EnableActionButton = true;
            this.SelectedCategory = this.PickerPage.GetSelectedItem() as UIItemDTO;

        }

        private void PerformCategoryUnselected(object sender, EventArgs e)
        {
            this.ButtonPanel.EnableActionButton = false;
            this.SelectedCategory = null;
        }

        private void OnFinish(object obj, EventArgs args)
        {
            this.SelectedCategory = this.PickerPage.GetSelectedItem() as UIItemDTO;

            // Setting DialogResult on a modal WPF window closes it.
            this.DialogResult = true;
        }

        /// <summary>Stores the selected category and performs the dialog action.</summary>
        public override void PerformAction()
        {
            // The selection is read again here so SelectedCategory matches the picker at the
            // moment the action runs.
            this.SelectedCategory = this.PickerPage.GetSelectedItem() as UIItemDTO;
            base.PerformAction();
        }
    }
}
