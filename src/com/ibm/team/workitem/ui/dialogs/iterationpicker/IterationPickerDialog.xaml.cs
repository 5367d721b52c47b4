/*
 * Shows a modal picker of iterations, all with the milestone icon, and exposes the chosen one
 * through SelectedIteration. The constructor wraps each DTO in a PickerItem labelled with its
 * Label, skipping the placeholder entry whose label matches MORE_OPTION. It passes the items to
 * PickerPage, parents the window and subscribes to the picker's events. Selecting an item enables
 * the action button and stores it, and unselecting disables the button and clears it. A
 * double-click stores the item and closes with a true result. PerformAction reads the selection
 * again before running the base action.
 */
namespace com.ibm.team.workitem.ui.dialogs.iterationpicker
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
    /// Interaction logic for IterationPickerDialog.xaml
    /// </summary>
    public partial class IterationPickerDialog : RTCDialog
    {
        /// <summary>
        /// Null while nothing is selected, and the value the caller reads after the dialog closes.
        /// </summary>
        public UIItemDTO SelectedIteration { get; set;}

        public IterationPickerDialog(DependencyObject parent, UIItemDTO[] iterations)
        {
            InitializeComponent();
            ButtonPanel.SetActionHandler(this);

            List<PickerItem> lstItems = new List<PickerItem>();
            // A null or empty array gives an empty picker rather than failing.
            if (null != iterations && iterations.Length > 0)
            { 
                // The icon is loaded once, and every item shares the same image.
                Uri uri = WorkItemImagePool.GetImageUri("milestone_obj.gif", "Dialog/");
                BitmapImage image = new BitmapImage(uri);

                PickerItem item;
                foreach (UIItemDTO iteration in iterations)
                {
                    if (!iteration.Label.Equals(WorkItemUIConstants.MORE_OPTION.Label))
                    {
                        // The DTO is passed in as the payload so the handlers can cast
                        // GetSelectedItem back to UIItemDTO.
                        item = new PickerItem(iteration.Label, image, iteration);
                        lstItems.Add(item);
                    }
                }
            }

            PickerDataContext dataContext = new PickerDataContext(lstItems);

            this.PickerPage.InitPicker(dataContext);
            this.PickerPage.Focus();

            WPFUtil.ParentToWin32Window(parent, this);

            // A double-click closes the dialog through DialogResult and does not go through
            // PerformAction.
            this.PickerPage.PickerItemDoubleClicked += this.OnFinish;
            this.PickerPage.PickerItemSelected += this.PerformIterationSelected;
            this.PickerPage.PickerItemUnselected += this.PerformIterationUnselected;

        }

        private void PerformIterationSelected(object sender, EventArgs e)
        {
            this.ButtonPanel.EnableActionButton = true;
            this.SelectedIteration = this.PickerPage.GetSelectedItem() as UIItemDTO;

        }

        private void PerformIterationUnselected(object sender, EventArgs e)
        {
            this.ButtonPanel.EnableActionButton = false;
            this.SelectedIteration = null;
        }

        private void OnFinish(object obj, EventArgs args)
        {
            this.SelectedIteration = this.PickerPage.GetSelectedItem() as UIItemDTO;

            // Setting DialogResult on a modal WPF window closes it.
            this.DialogResult = true;
        }

        /// <summary>Stores the selected iteration and performs the dialog action.</summary>
        public override void PerformAction()
        {
            // The selection is read again here so SelectedIteration matches the picker at the
            // moment the action runs.
            this.SelectedIteration = this.PickerPage.GetSelectedItem() as UIItemDTO;
            base.PerformAction();
        }
    }
}
