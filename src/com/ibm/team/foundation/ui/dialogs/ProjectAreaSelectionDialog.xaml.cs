/*
 * Selection dialog that adds two radio choices to the base dialog's extra-content area: create a
 * new item, or select an existing one. createCR records which one is checked; it starts false with
 * the select option chosen. One constructor uses fixed resource labels, and the other builds the
 * labels from a type label the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A <see cref="SimpleSelectionDialog"/> that offers to create a new item or to select an existing one
    /// </summary>
    public partial class ProjectAreaSelectionDialog : SimpleSelectionDialog
    { 
        /// <summary>
        /// True only while the create option is checked; create_Checked is the only method that
        /// changes it after construction.
        /// </summary>
        public bool createCR {get; private set;}

        private RadioButton create = new RadioButton();
        private RadioButton select = new RadioButton();

        #region Constructor
        public ProjectAreaSelectionDialog(DependencyObject parent, string dialogTitle,
                                            List<SelectionListItem> itemsToDisplay,
                                            int width, int height)
            : base(parent, dialogTitle, itemsToDisplay, width, height)
        {
             // Both radios share one Checked handler, which tells them apart by sender.
             create.Checked +=new RoutedEventHandler(create_Checked);
             select.Checked += new RoutedEventHandler(create_Checked);

             create.Content = UiUtilsResources.CreateNewCR + System.Environment.NewLine;
             select.Content = UiUtilsResources.SelectExistingCR + System.Environment.NewLine;
            
             this.SetDialogContent(getRadioButtonEntry(create));
             this.SetDialogContent(getRadioButtonEntry(select));
             createCR = false;
             // Setting this after the handlers are attached fires create_Checked, which unchecks
             // the create option and keeps createCR false.
             select.IsChecked = true;

        }

        public ProjectAreaSelectionDialog(DependencyObject parent, string dialogTitle,
                                            List<SelectionListItem> itemsToDisplay, string pickerTypelabel, int width, int height)
            : base(parent, dialogTitle, itemsToDisplay, width, height)
        {
            create.Checked += new RoutedEventHandler(create_Checked);
            select.Checked += new RoutedEventHandler(create_Checked);

            // A null or empty type label falls back to the fixed labels. Otherwise a label such as
            // Defect gives the Create_New text, a space, then Defect.
            create.Content = string.IsNullOrEmpty(pickerTypelabel) ? UiUtilsResources.CreateNewCR + System.Environment.NewLine : UiUtilsResources.Create_New + " " + pickerTypelabel + System.Environment.NewLine;
            select.Content = string.IsNullOrEmpty(pickerTypelabel) ? UiUtilsResources.SelectExistingCR + System.Environment.NewLine : UiUtilsResources.Link_existing + " " + pickerTypelabel + System.Environment.NewLine;

            this.SetDialogContent(getRadioButtonEntry(create));
            this.SetDialogContent(getRadioButtonEntry(select));
            createCR = false;
            select.IsChecked = true;

        }
        #endregion


        /// <summary>
        /// Each radio is wrapped in its own DockPanel, so the two radios do not share a parent.
        /// </summary>
        private DockPanel getRadioButtonEntry(RadioButton button)
        {
            DockPanel dockpanel = new DockPanel();
            DockPanel.SetDock(button, Dock.Left);
            dockpanel.Children.Add(button);
            return dockpanel;
        }

        /// <summary>
        /// With no GroupName and different parents, WPF's default grouping does not make the two
        /// radios exclusive, so this handler unchecks the other one by hand and updates createCR to
        /// match.
        /// </summary>
        private void create_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button == this.create)
            {
                select.IsChecked = false;
                createCR = true;
            }
            else if (button == this.select)
            {
                create.IsChecked = false;
                createCR = false;
            }
        }

    }
}
