/*
 * Drives the filter box and buttons of the change set explorer tool bar, and passes the filter
 * text to an IChangeSetFilterProvider. While FilterTextDummy is true, the box shows a placeholder
 * message. Giving the box focus clears the placeholder, and leaving it empty restores it. Typing
 * valid text checks the filter toggle and restarts a 700 ms timer, so the filter is applied once
 * the typing pauses. Clicking the toggle or emptying the text applies or removes the filter at
 * once. The refresh, expand and collapse buttons are bound to shared explorer commands.
 */
namespace com.ibm.team.filesystem.changeset.ui
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	using com.ibm.team.filesystem.changeset.commands;
	using com.ibm.team.filesystem.changeset.resources;
	using System.Diagnostics.CodeAnalysis;
	using com.ibm.team.foundation.ui.util;

	/// <summary>
	/// A custom User Control which implements the WPF part of the tool bar approach of the ChangeSet Explorer.
	/// </summary>
	public partial class ChangeSetToolBarPage : UserControl
	{
        private readonly IChangeSetFilterProvider filterProvider;
	    /// <summary>
	    /// True while the box holds the placeholder message rather than user text; the toggle and
	    /// the timer do nothing in that state.
	    /// </summary>
	    private bool FilterTextDummy;
	    private readonly DispatcherTimer delayTimer;

		/// <summary>
		/// Initializes a new instance of the ChangeSetToolBarPage class.
		/// </summary>
		public ChangeSetToolBarPage(IChangeSetFilterProvider filterProvider )
		{
		        this.InitializeComponent();
			this.filterProvider = filterProvider;
			this.SetCommandBindings();
		    this.helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
		    this.helpBtnImage.Source = ProductHelpUtil.HelpIcon;
		    buttonExpand.ToolTip = ChangeSetExplorerResources.Toolbar_ExpandAll_Tooltip;
		    // Debounce timer: each text change restarts it, so with keystrokes 300 ms apart the
		    // filter runs only 700 ms after the last one.
		    delayTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(700) };
			delayTimer.Tick += delayTimer_Tick;
            FilterTextDummy = true;
            FilterTextBox.Text = ChangeSetExplorerResources.FilterChangeExplorerMsg;
		    this.ButtonFilter.IsChecked = false;
		}

		/// <summary>
		/// Help option icon is clicked then Display the Product helper window.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">The event argument</param>
		private void helpButton_Click(object sender, RoutedEventArgs e)
		{
			ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.CHANGE_SETS);
		}

		/// <summary>
		/// Forward all button actions to their corresponding commands.
		/// </summary>
		private void SetCommandBindings()
		{
			this.refreshButton.Command = ChangeSetExplorerCommands.RefreshView;
			this.buttonExpand.Command = ChangeSetExplorerCommands.ExpandToolBarButton;
			this.buttonCollapse.Command = ChangeSetExplorerCommands.Collapse;
		}

	    /// <summary>
	    /// Disables filter controls
	    /// </summary>
	    public void DisableFilteControls()
	    {
            // Returns the box to the placeholder state and unchecks the toggle; the provider's
            // current filter is not removed here.
            FilterTextDummy = true;
	        FilterTextBox.Text = ChangeSetExplorerResources.FilterChangeExplorerMsg; 
	        FilterTextBox.IsEnabled = false;
	        ButtonFilter.IsChecked = false;
	        ButtonFilter.IsEnabled = false;
	 
	    }
	
        public void EnableFilterContols()
        {
            FilterTextBox.IsEnabled = true;
            ButtonFilter.IsEnabled = true;
        }

	    public void DisableMenuItems()
	    {
	        m_SaveChangeLogMenuItem.IsEnabled = false;
	    }

	    public void EnableMenuItems()
	    {
            m_SaveChangeLogMenuItem.IsEnabled = true;
	    }

	    private void Button_Filter_OnClick(object sender, RoutedEventArgs e)
	    {
            // Ignored while the placeholder is shown; otherwise checking applies the filter at
            // once without the timer, and unchecking removes it.
            if (!FilterTextDummy)
            {
                if (ButtonFilter.IsChecked == true)
                {
                    TriggerFilter();
                }
                else
                {
                    filterProvider.UnApplyFilter();
                }
            }
	        e.Handled = true;
	    }

	    private void TriggerFilter()
	    {
            if (!FilterTextDummy)
            {
                // Stopping first keeps a pending tick from applying the same filter a second time.
                delayTimer.Stop();
                if (IsValidFiterText())
                {
                    // The text is trimmed, so "  fix " filters on "fix"; whitespace-only text
                    // passes the validity check and is applied as an empty string.
                    filterProvider.ApplyFilter(FilterTextBox.Text.Trim());
                }
                else
                {
                    filterProvider.UnApplyFilter();
                }
            }
        }

	    private void delayTimer_Tick(object sender, EventArgs e)
	    {
	        // Stopped so the timer fires only once per pause in typing.
	        delayTimer.Stop();
	        TriggerFilter();
	    }

        private void Search_TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
	    {
            if (IsValidFiterText())
            {
                FilterTextDummy = false;
                this.ButtonFilter.IsChecked = true;
                if (!delayTimer.IsEnabled)
                {
                    delayTimer.Start();
                }
                else
                {
                    // Stopping and starting again resets the interval, which pushes the filter
                    // back another 700 ms.
                    delayTimer.Stop();
                    delayTimer.Start();
                }                
            }
            else
            {
                // Empty text or the placeholder removes the filter immediately, without waiting
                // for the timer.
                this.ButtonFilter.IsChecked = false;
                this.filterProvider.UnApplyFilter();
            }
            e.Handled = true;
        }

        private bool IsValidFiterText()
        {
            // Text identical to the placeholder message counts as no filter, even when the user
            // typed it.
            return !(String.IsNullOrEmpty(FilterTextBox.Text) || ChangeSetExplorerResources.FilterChangeExplorerMsg.Equals(FilterTextBox.Text));
        }

        private void FilterTextBox_GotFocus_1(object sender, RoutedEventArgs e)
        {
            // Only the placeholder is cleared on focus; real text is kept so it can be edited.
            if (FilterTextDummy)
            {
                FilterTextDummy = false;
                FilterTextBox.Text = string.Empty;
            }
            e.Handled = true;
        }

        private void FilterTextBox_LostFocus_1(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text is not empty, so it stays and the placeholder is not restored.
            if(string.IsNullOrEmpty(FilterTextBox.Text))
            {
                FilterTextDummy = true;
                this.ButtonFilter.IsChecked = false;
                FilterTextBox.Text = ChangeSetExplorerResources.FilterChangeExplorerMsg;
            }
            e.Handled = true;
        }
    }
}
