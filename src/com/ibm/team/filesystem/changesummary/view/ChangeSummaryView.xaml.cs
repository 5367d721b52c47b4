/*
 * A WPF user control that summarises an array of change sets by switching between a message page
 * (m_initialPage) and a ChangeSummaryContentControl. ShowChangeSummary checks the input count and
 * passes the array through SetContent to the content control, then shows a computing message. The
 * content control later raises ConsolidatedChangesComputationComplete. Its handler either shows a
 * no-changes message or brings the results forward, enables the toolbar and stores the input.
 * Refresh, whether from the button or from a read-access permission change, replays that stored
 * input. The change-log menu runs a blocking background operation to get an identifier, then saves
 * the change log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using com.ibm.team.scm.common.wrappers;
using System.ComponentModel;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.filesystem.changesummary.view
{
	/// <summary>
	/// Interaction logic for ChangeSummaryView.xaml
	/// </summary>
	public partial class ChangeSummaryView : UserControl, INotifyPropertyChanged
	{
        /// <summary>
        /// Raised only through OnCaptionSet. ShowMessage raises it with the default caption each
        /// time the message page is shown.
        /// </summary>
        public event EventHandler<CaptionArgs> CaptionSet;
        /// <summary>
        /// UserControl of ChangeSummaryContentControl Object
        /// </summary>
        private ChangeSummaryContentControl m_contentControl;
        /// <summary>
        /// List of change-sets given as input to the view
        /// </summary>
        private ChangeSetWrapper[] m_inputChangeSets;

        /// <summary>
        /// View Model for loaded pages on ChangeSummaryView form
        /// </summary>
        private ChangeSummaryViewModel m_dataModel;
        public ChangeSummaryViewModel DataModel
        {
            get
            {
                return m_dataModel;
            }
        }

        /// <summary>
        /// INPC Event for ReadAccess Button enablement
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns m_inputChangeSets, which is assigned only when a computation completes with a
        /// non-null Status. While a request is still running it holds the previous input, and after
        /// a no-changes result it keeps that older input.
        /// </summary>
        public ChangeSetWrapper[] Input
        {
            get
            {
                return m_inputChangeSets;
            }
        }

        /// <summary>
        /// Written only by UpdateToolbarButtonStatus, which also raises PropertyChanged for it.
        /// Setting it anywhere else would not notify bindings.
        /// </summary>
        public bool IsButtonEnabled
        {
            get;
            set;
        }

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
		public ChangeSummaryView()
		{
            // Must run first, because the following lines use elements created by the XAML
            // (m_helpButton, helpBtnImage, m_detailsPaneMenuItem and m_initialPage).
            InitializeComponent();
            
            m_dataModel = new ChangeSummaryViewModel();
            
            m_helpButton.ToolTip = ProductHelpUtil.HelpToolTip;

            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            // Binds the details-pane menu item to the view model, so it sees changes to
            // LoadedPage.
            m_detailsPaneMenuItem.DataContext = DataModel;
            
            m_contentControl = new ChangeSummaryContentControl(this);
            // The completion handler is attached before any request can be made, so no result can
            // be missed.
            m_contentControl.ConsolidatedChangesComputationComplete += this.ConsolidatedChangesComputationCompletedCb;

            DataModel.LoadedPage = ChangeSummaryPage.InitialPage;

            // Going through ShowMessage leaves the toolbar disabled until a result arrives.
            // CaptionSet has no handlers at this point, because handlers can only be attached
            // after the constructor returns.
            SetContent(ChangeSummaryViewResources.DefaultMessageText, false);

            // Any read-access permission change reported by the shared mediator re-runs the stored
            // input through RefreshPage.
            ReadAccessEventsMediator.DefaultInstance.OnReadAccessPermissionChanged += this.RefreshOnReadAccessPermissionChanged;
		}

        /// <summary>
        /// Public API to show the change summary of an array of change-sets
        /// </summary>
        /// <param name="csWrappers"></param>
        public void ShowChangeSummary(ChangeSetWrapper[] csWrappers)
        {
            // A first request, not a refresh, so bRefresh is false.
            ShowChangeSummary(csWrappers, false);
        }
        /// <summary>
        /// Enable the Save change log (open in compare editor) menu. 
        /// This is to available only in the case of the Change Set Comments Summary Dialog used in Save Shelf
        /// </summary>
        internal void EnableSaveChangeLogMenu()
        {
            // UpdateToolbarButtonStatus also sets this menu item's IsEnabled. The value set here
            // therefore lasts only until the next message page or result page is shown.
            m_showChangeLog.IsEnabled = true;
        }
        /// <summary>
        /// Disable the Save change log (open in compare editor) menu. 
        /// This is to available only in the case of the Change Set Comments Summary Dialog used in Save Shelf
        /// </summary>
        public void DisableSaveChangeLogMenu()
        {
            // Like the enable call, this is overwritten by the next UpdateToolbarButtonStatus
            // call, which enables the menu when results load.
            m_showChangeLog.IsEnabled = false;
        }
        /// <summary>
        /// bRefresh is passed unchanged to the content control. RefreshPage calls this with true
        /// and the stored input.
        /// </summary>
        public void ShowChangeSummary(ChangeSetWrapper[] csWrappers, bool bRefresh)
        {
            // Should never be invoked with null or 0-count
            if ((csWrappers == null) || (csWrappers.Length <= 0))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryView.ShowChangeSummary(): Invalid or Null input");
                return;
            }
            // An array longer than MAX_CHANGE_SETS_ALLOWED gets a modal error that shows both the
            // given count and the limit. The page currently shown stays as it was.
            if (csWrappers.Length > ChangeSummaryUtil.MAX_CHANGE_SETS_ALLOWED)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryView.ShowChangeSummary(): Number of change-sets beyond maximum limit");
                BasicMessageDialog dlg = new BasicMessageDialog(this, ChangeSummaryViewResources.TooManyChangeSets_Title, String.Format(ChangeSummaryViewResources.TooManyChangesets_Message, csWrappers.Length, ChangeSummaryUtil.MAX_CHANGE_SETS_ALLOWED),
                    System.Drawing.SystemIcons.Error, new MessageBoxResult[] { MessageBoxResult.OK }, MessageBoxResult.OK);
                WPFUtil.ShowModalDialog(dlg);
                return;
            }

            SetContent(csWrappers, bRefresh);
        }

        /// <summary>
        /// Private, actual API that sets the content of ChangeSummaryView
        /// Called either from ShowChangeSummary OR Caption changed
        /// </summary>
        /// <param name="content"></param>
        /// <param name="bRefresh"></param>
        private void SetContent(object content, bool bRefresh)
        {
            // The constructor passes a string here and ShowChangeSummary passes an array. A value
            // of any other type falls through both branches and changes nothing.
            if (content == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryView.SetContent(): Content object is null");
                return;
            }
            /// Message 
            if (content is String)
            {
                ShowMessage(content.ToString());
            }
            /// Array of Change-Sets
            else if (content is ChangeSetWrapper[])
            {
                RTCTrace.Msg(TraceLevel.Error, "========================================= CHANGE SUMMARY REQUEST - BEGIN =========================================");
                // This check and the next one only write to the trace. The content control is
                // still asked in every case.
                ChangeSetWrapper[] csWrappers = content as ChangeSetWrapper[];

                if ((csWrappers == null) || (csWrappers.Length <= 0))
                {
                    RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryView.SetContent(): Null or zero change-sets given...");
                }
                else if (m_inputChangeSets == csWrappers)
                {
                    RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryView.SetContent(): Identical input given; Refreshing...");
                }

                // Ask ChangeSummaryContentControl to display the change summary in some form
                if (!m_contentControl.ShowChangeSummary(csWrappers, bRefresh))
                {
                    RTCTrace.Msg(TraceLevel.Error, "Change Summary Request not accepted. Status = false");
                    RTCTrace.Msg(TraceLevel.Error, "========================================= CHANGE SUMMARY REQUEST - END =========================================");
                    return;
                }

                // This is incase of new changesets ONLY. Can decide to show on refresh too
                ShowMessage(ChangeSummaryViewResources.ComputingChangeSummary);
            }
        }
        #endregion Constructors

        #region ViewInteractions
        /// <summary>
        /// Utility function to display message on the ChangeSummaryView form 
        /// </summary>
        /// <param name="message"></param>
        private void ShowMessage(String message)
        {
            if (message == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryView.ShowMessage(): Empty / null message given");
                // A null message is replaced by an empty string, so SetMessage never receives
                // null.
                message = String.Empty;
            }

            m_initialPage.SetMessage(message);

            // Set required UI Control's status
            UpdateToolbarButtonStatus(false);

            // Bring the initial-page form to the front
            Grid.SetRow(m_initialPage, 1);
            // A Z-index of 1 puts the message page above the content control. The completion
            // handler lowers it to -1 to reveal the results.
            Panel.SetZIndex(m_initialPage, 1);

            OnCaptionSet(ChangeSummaryViewResources.Caption);
            // LoadedPage stays in step with the visible page, and the details-pane menu item is
            // bound to it.
            DataModel.LoadedPage = ChangeSummaryPage.InitialPage;
        }

        /// <summary>
        /// Helper function to update buttons on the form
        /// CONTROL THEIR ENABLEMENT
        /// </summary>
        private void UpdateToolbarButtonStatus(bool bEnable)
        {
            // The chained assignment gives all six controls the same value: the refresh,
            // workspace, expand and collapse buttons, the details-pane menu item and the
            // change-log menu item.
            m_refreshButton.IsEnabled = m_changeWorkspaceButton.IsEnabled = m_expandAllButton.IsEnabled = m_collapseAllButton.IsEnabled = m_detailsPaneMenuItem.IsEnabled = m_showChangeLog.IsEnabled = bEnable;
            IsButtonEnabled = bEnable;
            // Makes WPF re-evaluate command CanExecute states, so command-bound controls pick up
            // the new enablement right away.
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged("IsButtonEnabled");
        }

        /// <summary>
        /// Story 340608
        /// 1) Show the ChangeSummaryContentControl
        /// 2) Hide the ChangeSummaryInitialPage
        /// 3) Update Toolbar button enablement
        /// </summary>
        private void ConsolidatedChangesComputationCompletedCb(object sender, ConsolidatedChangesComputationCompleteArgs args)
        {
            // Null args are ignored, which leaves the computing message on screen.
            if (args != null)
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("Change Summary Request Complete. Status = {0}", (args.Status == null) ? "null" : args.Status.ToString()));
                RTCTrace.Msg(TraceLevel.Error, "========================================= CHANGE SUMMARY REQUEST - END =========================================");

                // No repo-changes found
                if (args.Status == null)
                {
                    ShowMessage(ChangeSummaryViewResources.ChangeSetsNoAffectedItems);
                }
                // Some changes found
                else
                {
                    // Show the change summary content control
                    if (!this.m_changeSummaryViewGrid.Children.Contains(m_contentControl))
                    {
                        this.m_changeSummaryViewGrid.Children.Add(m_contentControl);
                    }

                    UpdateToolbarButtonStatus(true);
                    
                    Grid.SetRow(m_contentControl, 1);
                    // Only the message page's Z-index is lowered. The content control keeps its
                    // own Z-index and so ends up in front.
                    Panel.SetZIndex(m_initialPage, -1);

                    // Stores the array reported by the content control. RefreshPage and the
                    // change-log menu both use this value.
                    m_inputChangeSets = args.ChangeSetWrappers;
                    DataModel.LoadedPage = ChangeSummaryPage.ResultPage;
                }
            }
        }

        internal void OnCaptionSet(String caption)
        {
            // Without subscribers the caption is dropped. For example, a caption raised during
            // construction reaches no handler.
            if (CaptionSet != null)
            {
                CaptionSet(this, new CaptionArgs(caption));
            }
        }
        #endregion ViewInteractions

        #region ButtonCallbackMethods
        /// <summary>
        /// Customized Help Button to address product help instead of context help
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpButtonClickCb(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.ChangeSummaryView);
        }

        private void CollapseAllButtonClickCb(object sender, RoutedEventArgs e)
        {
            // m_contentControl is assigned in the constructor, so this check only guards against
            // it having been cleared.
            if (m_contentControl != null)
            {
                m_contentControl.CollapseAll();
            }
        }

        private void ExpandAllButtonClickCb(object sender, RoutedEventArgs e)
        {
            if (m_contentControl != null)
            {
                m_contentControl.ExpandAll();
            }
        }

        private void RefreshButtonClickCb(object sender, RoutedEventArgs e)
        {
            RefreshPage();
        }

        private void ShowDetailsPaneClickCb(object sender, RoutedEventArgs e)
        {
            if (m_contentControl != null)
            {
                m_contentControl.ToggleDetailsPaneVisibility();
            }
        }

        private void ChangeWorkspaceButtonClickCb(object sender, RoutedEventArgs e)
        {
            if (m_contentControl != null)
            {
                // The routed event's sender and args are passed unchanged to the content control.
                m_contentControl.ChangeWorkspace(sender, e);
            }
        }
        private void RefreshPage()
        {
            // Does nothing until a result has been stored, so refresh before the first successful
            // computation has no effect.
            if ((m_inputChangeSets != null) && (m_inputChangeSets.Length > 0))
            {
                // Goes through the public entry point again, so the count limit is checked again
                // before the content control is asked with bRefresh true.
                ShowChangeSummary(m_inputChangeSets, true);
            }
        }

        private void RefreshOnReadAccessPermissionChanged(object sender, EventArgs e)
        {
            RefreshPage();
        }
        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion ButtonCallbackMethods

        private void m_showChangeLog_Click(object sender, RoutedEventArgs e)
        {
            // The progress dialog has no owner. The runner shows progress through it while
            // WorkerRun runs.
            IProgressViewer viewer = new ProgressMonitorDialog(null, ChangeSummaryViewResources.OpenInCompareEditor_Title);
            OperationRunner<ChangeSetWrapper[], String> runner = new OperationRunner<ChangeSetWrapper[], String>(viewer);
            // Blocking mode makes the runner wait for the operation to finish.
            runner.IsBlocking = true;
            // WorkerRun receives the stored input, and WorkerCompleted receives the same array
            // together with the string that WorkerRun returned.
            runner.Run(this.WorkerRun, m_inputChangeSets, this.WorkerCompleted);
            // Marks the click as handled so it does not bubble to parent elements.
            e.Handled = true;
        }

        private String WorkerRun(ChangeSetWrapper[] csWrappers, IProgressMonitor monitor)
        {
            // Starts the monitor with 10 units of work under the computing message.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.ComputingChangeSummary, 10);
            String uuid = null;
            if (csWrappers != null)
            {
                // Collects the change-set ids in input order, so position i holds
                // csWrappers[i].ChangeSetId.
                String[] cs = new String[csWrappers.Length];
                for (int i = 0; i < csWrappers.Length; i++)
                {
                    cs[i] = csWrappers[i].ChangeSetId;
                }
                // The first wrapper's RepositoryURL is used for the whole array. The returned
                // identifier is then passed to WorkerCompleted.
                uuid = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), csWrappers[0].RepositoryURL, cs,
                    monitor);

            }
            // Null when no array was given, and WorkerCompleted then does nothing.
            return uuid;
        }

        private void WorkerCompleted(ChangeSetWrapper[] csWrappers, String inputUUID, bool isCanceled, Exception error)
        {
            // A cancelled operation shows nothing and saves nothing.
            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                // An error is reported through the shared exception handler, and the change log is
                // not saved.
                ExceptionHandler.HandleException(ChangeSummaryViewResources.FetchingCompareId, ChangeSummaryViewResources.ErrorFetchingCompareId, error);
            }
            else if (inputUUID != null)
            {
                // A non-null identifier leads to saving the change log, with progress shown on the
                // status bar instead of a dialog.
                VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(this,
                    ChangeSummaryViewResources.FetchingChangeLog);
                ChangeSetExplorerUtil.SaveChangeLog(viewer, inputUUID);
            }
        }
    }
}
