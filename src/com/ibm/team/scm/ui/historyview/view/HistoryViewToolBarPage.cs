/*
 * Builds the history view's toolbar and routes its buttons back to the owning view. The
 * constructor loads theme resources, icons and command bindings, then binds the control to a
 * HistoryViewToolBarProperties object and fills the back menu from a BackMenuController. Each
 * input is recorded through AddToBackMenu, which also refreshes the back button tooltip. Picking a
 * back menu entry asks the view to show that input again. The toolbar also keeps the pinned flag,
 * toggles change set history and shows or hides the last refresh time.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.scm.ui.historyview.view
{
	public partial class HistoryViewToolBarPage : UserControl
	{
		private readonly HistoryView historyView;

		/// <summary>
		/// Passed to BackMenuController as its size argument when the controller is created in the
		/// constructor.
		/// </summary>
		private int BACK_MENULIST_LIMIT = 15;
		private ObservableCollection<BackMenuItem<IHistoryInput>> backList = new ObservableCollection<BackMenuItem<IHistoryInput>>();

		public readonly HistoryViewToolBarProperties toolbarProperties;
		private bool isPinned = false;

		public HistoryViewToolBarProperties ToolbarProperties
		{
			get 
			{
				return toolbarProperties;
			}
		}

		public HistoryViewToolBarPage(HistoryView historyView)
		{
			this.historyView = historyView;
			InitializeComponent();

			ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
			// Built from the same view and later set as DataContext, so the toolbar's bindings
			// read their values from it.
			toolbarProperties = new HistoryViewToolBarProperties(historyView);

			helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
			helpBtnImage.Source = ProductHelpUtil.HelpIcon;

			SetCommandBindings();

			refreshBtnImage.Source = ImagePool.GetImageSource("refresh.gif", "EnabledIcons/");
			backInHistoryImage.Source = ImagePool.GetImageSource("back.gif", "EnabledIcons/");
			inCurrentIncomingFlowTargetImage.Source =  ImagePool.GetImageSource("flow_incoming.gif", "EnabledIcons/");
			inCurrentOutgoingFlowTargetImage.Source =  ImagePool.GetImageSource("flow_outgoing.gif", "EnabledIcons/");
			isComponentImage.Source = ImagePool.GetImageSource("histstream.gif", "EnabledIcons/");
			allInRepositoryImage.Source = ImagePool.GetImageSource("histrepo.gif", "EnabledIcons/");
			historyGraphImage.Source = ImagePool.GetImageSource("graphical_baselines.gif", "EnabledIcons/");

			pinInputImage.Source = ImagePool.GetImageSource("pin.gif", "EnabledIcons/");
			pinInputImage.ToolTip = ScmUIHistoryViewResources.Tooltip_PinHistoryView;
			// The controller has to exist before the ItemsSource assignment below, which reads its
			// collection.
			backMenuControl = new BackMenuController<IHistoryInput>(BACK_MENULIST_LIMIT);

			this.DataContext = ToolbarProperties;
			this.BackMenu.ItemsSource = backMenuControl.GetObservableCollection();
		}

		private void SetCommandBindings()
		{
			refreshBtn.Command = HistoryCommands.RefreshView;
			backInHistory.Command = HistoryCommands.BackInHistory;
			inCurrentIncomingFlowTarget.Command = HistoryCommands.InCurrentIncomingFlowTarget;
			inCurrentOutgoingFlowTarget.Command = HistoryCommands.InCurrentOutgoingFlowTarget;
			isComponentBtn.Command = HistoryCommands.InComponent;
			allInRepositoryBtn.Command = HistoryCommands.AllInRepository;
            historyGraphBtn.Command = HistoryCommands.HistoryGraph;

			// Setting each CommandTarget to this control makes the routed commands start from this
			// page, so handlers bound on it or its ancestors receive them.
			refreshBtn.CommandTarget = this;
			backInHistory.CommandTarget = this;
			inCurrentIncomingFlowTarget.CommandTarget = this;
			inCurrentOutgoingFlowTarget.CommandTarget = this;
			isComponentBtn.CommandTarget = this;
			allInRepositoryBtn.CommandTarget = this;
            historyGraphBtn.CommandTarget = this;
		}

		private BackMenuController<IHistoryInput> backMenuControl;
		public event PropertyChangedEventHandler PropertyChanged;

		public void AddToBackMenu(IHistoryInput input)
		{
			backMenuControl.AddToBackMenu(input, input.Description);
			string description = backMenuControl.OldInputMenuItemHeaderValue();
			// OldInputMenuItemHeaderValue may return null, and in that case the generic
			// previous-histories text becomes the tooltip.
			ToolbarProperties.BackButtonToolTip = description != null ? description : ScmUIHistoryViewResources.HistoryCommands_show_previous_histories;
			// ItemsSource is reassigned after each add so the menu shows the controller's current
			// collection.
			BackMenu.ItemsSource = backMenuControl.GetObservableCollection();
		}

		public IHistoryInput GetLastInput()
		{
			return backMenuControl.LastInput();
		}

		void OnClickBackMenu(Object sender, RoutedEventArgs e)
		{
			// Back menu entries are generated from BackMenuItem objects, so the clicked MenuItem's
			// DataContext is cast back to one to get its input.
			MenuItem selectedItem = (MenuItem)sender;
			historyView.ShowHistory(((BackMenuItem<IHistoryInput>)selectedItem.DataContext).Input);
		}

		private void helpButton_Click(object sender, RoutedEventArgs e)
		{
			ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.TEAM_PROJECT_EXPLORER_CHANGE_MANAGEMENT_OTHER_VIEWS);
		}

		void OnShowCheckinHistory(object sender, RoutedEventArgs e)
		{
            // Change set history is toggled only when the view allows it; either way the toolbar
            // properties are told the input changed, so bound state refreshes.
            if (CanShowChangeSetHistory)
			{
				historyView.ShowChangeSetHistory(!IsChangeSetHistoryShown());
			}
            ToolbarProperties.NotifyInputChanged();
		}

        /// <summary>
        /// Returns true if we can show the changeset history in a particular history view
        /// </summary>
        public bool CanShowChangeSetHistory
        {
            get
            {
                return historyView.CanShowChangeSetHistory();

            }
        }

        private bool IsChangeSetHistoryShown()
		{

            // Counts as shown only when a change set history provider exists and the view's flag
            // is set.
            return historyView.ChangeSetHistoryProvider != null && historyView.IsChangeSetHistoryShown;
		}

        public bool IsPagePinned()
        {
            return isPinned;
        }

        private void PinInputButton_Click(object sender, RoutedEventArgs e)
        {
            // When the view does not allow pinning, the click leaves isPinned and both tooltips
            // unchanged.
            if (!historyView.AllowPinning) { return; }

            // IsChecked is a nullable bool, so only an explicit true pins; false or null unpins
            // and restores the pin tooltip.
            if (PinInputButton.IsChecked == true)
            {
                this.isPinned = true;
                PinInputButton.ToolTip = ScmUIHistoryViewResources.Tooltip_UnpinHistoryView;
                pinInputImage.ToolTip = ScmUIHistoryViewResources.Tooltip_UnpinHistoryView;
            }
            else
            {
                this.isPinned = false;
                PinInputButton.ToolTip = ScmUIHistoryViewResources.Tooltip_PinHistoryView;
                pinInputImage.ToolTip = ScmUIHistoryViewResources.Tooltip_PinHistoryView;
            }
           
        }

        public void UpdateLastRefreshMessage(String message)
        {
            // A null message hides the timestamp line; otherwise the message is formatted into the
            // last-refreshed text and shown.
            if (message != null)
            {
                this.tblock_lastUpdated.Text = string.Format(ScmUIHistoryViewResources.LastRefreshedTimeStampMessage, message);
                this.tblock_lastUpdated.Visibility = Visibility.Visible;
            }
            else
            {
                this.tblock_lastUpdated.Text = null;
                this.tblock_lastUpdated.Visibility = Visibility.Collapsed;
            }
        }
    }
}
