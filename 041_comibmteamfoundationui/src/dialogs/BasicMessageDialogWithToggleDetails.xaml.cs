/*
 * Builds a message dialog that adds a collapsible list of detail strings below the result buttons
 * of the base dialog, plus a toggle button that shows or hides that list. The constructor lets the
 * base class lay out the message, icon and buttons first. It then inserts the list into the base
 * grid's third row and appends the toggle to the button panel. The toggle's Checked and Unchecked
 * events swap its label between the two supplied texts and switch the list between Visible and
 * Collapsed.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.foundation.ui.dialogs
{
	public sealed class BasicMessageDialogWithToggleDetails: BasicMessageDialog
	{
		private readonly String _enableToggleButtonLabel;
	    private readonly String _disableToggleButtonLabel;
	    private FrameworkElement _detailSection;
            
        /// <summary>
        /// Uses the localized show and hide detail texts as the toggle labels; every other argument
        /// passes straight through.
        /// </summary>
        public BasicMessageDialogWithToggleDetails(DependencyObject parent, string dialogTitle, string message, IList<string> details, System.Drawing.Icon icon,
                                             MessageBoxResult[] buttons, MessageBoxResult defaultButton, string[] buttonLabels) :
            this(parent, dialogTitle, message, details, icon, buttons, defaultButton, buttonLabels, 
            com.ibm.team.foundation.ui.resources.UiUtilsResources.ShowDetails, com.ibm.team.foundation.ui.resources.UiUtilsResources.HideDetails )
        {
        }

	    public BasicMessageDialogWithToggleDetails(DependencyObject parent, string dialogTitle, string message, IList<string> details, System.Drawing.Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, string[] buttonLabels, string enableToggleButtonLabel, string disableToggleButtonLabel)
	        : base(parent, dialogTitle, message, icon, buttons, defaultButton, buttonLabels)
	    {
            // Both labels must be stored before AddDetailToggleButton runs, because
            // CreateToggleButton reads _enableToggleButtonLabel for the toggle's initial content.
            _enableToggleButtonLabel = enableToggleButtonLabel;
            _disableToggleButtonLabel = disableToggleButtonLabel;
            // The section is created before the toggle, so _detailSection is already set whenever
            // a toggle event reaches ShowDetailsSection.
            AddDetailSection(details);
            AddDetailToggleButton();
	    }

        private void AddDetailSection(IList<string> details)
        {
            CreateDetailSection(details);
            Thickness margin = new Thickness(0, 15, 0, 10);
            _buttonGrid.Margin = margin;
            _grid.Children.Add(_detailSection);

            // Requires the base grid to define at least three rows, since indices 1 and 2 are read
            // here.
            RowDefinition buttonGrid = _grid.RowDefinitions[1];
            RowDefinition detailGrid = _grid.RowDefinitions[2];

            if(buttonGrid != null && detailGrid != null)
            {
                // The button row shrinks to its content and the detail row takes all remaining
                // height, so resizing the window changes only the space given to the list.
                buttonGrid.Height = GridLength.Auto;
                detailGrid.Height = new GridLength(1, GridUnitType.Star);
            }
            
            Grid.SetRow(_buttonGrid, 1);
            Grid.SetRow(_detailSection, 2);
            Grid.SetColumn(_detailSection, 0);
            // Spanning columns 0 and 1 makes the list as wide as the grid's first two columns
            // rather than a single cell.
            Grid.SetColumnSpan(_detailSection, 2);
        }

        private void CreateDetailSection(IEnumerable<String> details)
        {
            // The list starts collapsed at a fixed height of 150, and each detail string becomes
            // one item in input order. A null details list throws in the loop, while an empty one
            // gives an empty list that the toggle still opens.
            var detailsBlock = new ListBox()
            {
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(2),
                Height = 150
            };

            foreach (String error in details)
            {
                detailsBlock.Items.Add(error);
            }

            _detailSection = detailsBlock;
        }

        private void AddDetailToggleButton()
        {
            var detailsButton = CreateToggleButton();
            detailsButton.Checked += OnDetailButtonToggle;
            // The base constructor has already created the result buttons, so AddExtraButton
            // appends the toggle after them as the last item in the button panel.
            AddExtraButton(detailsButton);
        }

        private ToggleButton CreateToggleButton()
        {
            var detailToggleButton = new ToggleButton()
                                     {
                                         IsChecked = false,
                                         Content = _enableToggleButtonLabel,
                                         MinWidth = 68,
                                         Margin = new Thickness(5, 0, 0, 0),
                                         Tag = MessageBoxResult.None,
                                     };

            detailToggleButton.Checked += OnDetailButtonToggle;
            detailToggleButton.Unchecked += OnDetailButtonToggle;

            return detailToggleButton;
        }

        private void OnDetailButtonToggle(object sender, RoutedEventArgs e)
        {
            if(sender != null && sender is ToggleButton)
            {
                ToggleButton button = sender as ToggleButton;
                // IsChecked is a nullable bool, so comparing it to true treats both false and null
                // as unchecked, which restores the show label and collapses the list.
                if(button.IsChecked == true)
                {
                    button.Content = _disableToggleButtonLabel;
                    ShowDetailsSection(true);
                }
                else
                {
                    button.Content = _enableToggleButtonLabel;
                    ShowDetailsSection(false);
                }
            }
        }

        private void ShowDetailsSection(bool show)
        {
            _detailSection.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
	}
}
