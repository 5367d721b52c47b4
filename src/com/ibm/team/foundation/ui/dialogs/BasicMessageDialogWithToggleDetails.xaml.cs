/*
 * Extends the message dialog with a collapsed list of detail strings and a toggle button that
 * shows and hides it. The constructor lets the base build the standard buttons, then adds the
 * detail section before the toggle, so _detailSection exists by the time the toggle's handler can
 * run. The list goes in the outer grid's third row, which takes any extra height, and the button
 * row moves to row 1 above it. Checking or unchecking the toggle swaps its label between the two
 * given strings and sets the list's visibility to match.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System;
using System.Drawing;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.dialogs
{
    public sealed class BasicMessageDialogWithToggleDetails : BasicMessageDialog
    {
        private readonly String _enableToggleButtonLabel;
        private readonly String _disableToggleButtonLabel;
        private FrameworkElement _detailSection;

        /// <summary>
        /// Uses the resource strings for the show and hide labels of the toggle.
        /// </summary>
        public BasicMessageDialogWithToggleDetails(DependencyObject parent, String dialogTitle, String message, IList<String> details, Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, String[] buttonLabels)
            : this(parent, dialogTitle, message, details, icon, buttons, defaultButton, buttonLabels, UiUtilsResources.DETAILS_BUTTON_MORE, UiUtilsResources.DETAILS_BUTTON_LESS)
        {
        }

        /// <summary>
        /// buttonLabels reaches the base params overload, so the close result equals defaultButton.
        /// </summary>
        public BasicMessageDialogWithToggleDetails(DependencyObject parent, String dialogTitle, String message, IList<String> details,  Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, String[] buttonLabels, String enableToggleButtonLabel, String disableToggleButtonLabel)
            : base(parent, dialogTitle, message, icon, buttons, defaultButton, buttonLabels)
        {
            _enableToggleButtonLabel = enableToggleButtonLabel;
            _disableToggleButtonLabel = disableToggleButtonLabel;
            AddDetailSection(details);
            AddDetailToggleButton();
        }

        #region preferences
        private void AddDetailSection(IList<String> details)
        {
            CreateDetailSection(details);

            Thickness newMargin = new Thickness(0, 15, 0, 10);
            this._buttonGrid.Margin = newMargin;

            this._outerGrid.Children.Add(_detailSection);

            // Indexes rows 0 and 2 directly, so the outer grid needs at least three row
            // definitions. Row 0 sizes to its content and row 2 takes the remaining height for the
            // details.
            RowDefinition firstRow = this._outerGrid.RowDefinitions[0];
            RowDefinition thirdRow = this._outerGrid.RowDefinitions[2];
            if (firstRow != null && thirdRow != null)
            {
                firstRow.Height = GridLength.Auto;
                thirdRow.Height = new GridLength(1, GridUnitType.Star);
            }
            System.Windows.Controls.Grid.SetRow(this._buttonGrid, 1);
            System.Windows.Controls.Grid.SetRow(_detailSection, 2);
            System.Windows.Controls.Grid.SetColumn(_detailSection, 0);
        }

        private void CreateDetailSection(IEnumerable<String> details)
        {
            ListBox detailsSection = new ListBox();
            // Starts collapsed and gets a fixed height of 150 once shown; details must not be
            // null, since it is enumerated.
            detailsSection.Visibility = Visibility.Collapsed;

            //create the panel to hold the detail text
            detailsSection.Margin = new Thickness(2);

            foreach (String item in details)
            {
                detailsSection.Items.Add(item);
            }
            detailsSection.Height = 150;
            _detailSection = detailsSection;
        }

        private void AddDetailToggleButton()
        {
            ToggleButton toggle = CreateToggleButton();
            toggle.Checked += this.OnDetailButtonToggle;
            // AddExtraButton puts the toggle after the standard buttons without the base click
            // handler, so toggling never closes the dialog.
            AddExtraButton(toggle);
        }

        private ToggleButton CreateToggleButton()
        {
            ToggleButton toggle = new ToggleButton();            
            toggle.IsChecked = false;
            toggle.Content = _enableToggleButtonLabel;
            toggle.MinWidth = 68; // Standard size for buttons
            toggle.Margin = new Thickness(5, 0, 0, 0);
            // Tag None marks it as a button that carries no dialog result.
            toggle.Tag = MessageBoxResult.None;
            toggle.Checked += OnDetailButtonToggle;
            toggle.Unchecked += OnDetailButtonToggle;
            return toggle;
        }

        /// <summary>
        /// Reads IsChecked rather than the event type, so Checked and Unchecked share one handler.
        /// True shows the list with the disable label; false or null collapses it with the enable
        /// label.
        /// </summary>
        private void OnDetailButtonToggle(Object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is ToggleButton)
            {
                ToggleButton toggle = sender as ToggleButton;
                if (toggle.IsChecked == true)
                {
                    toggle.Content = _disableToggleButtonLabel;
                    ShowDetailsSection(true);
                }
                else
                {
                    toggle.Content = _enableToggleButtonLabel;
                    ShowDetailsSection(false);
                }
            }
        }

        private void ShowDetailsSection(bool show)
        {
            // Collapsed rather than Hidden, so the list gives up its layout space when it is
            // hidden.
            _detailSection.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
