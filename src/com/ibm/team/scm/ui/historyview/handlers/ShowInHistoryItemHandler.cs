/*
 * Runs "show in history" for a single change set. GetContributedMenuItem builds the menu entry and
 * enables it only when the change set has a workspace id. Running the command opens the history
 * view on the change set's component and subscribes to EntriesPopulated. When the entries arrive,
 * view_EntriesPopulated selects the row for the change set, but only if ShouldHandle confirms that
 * the view is on the list page and shows the same component in the same workspace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.historyview.commands;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.filesystem.ui;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public class ShowInHistoryItemHandler : CommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Every read builds a new menu item through GetContributedMenuItem. Nothing is cached.
        /// </summary>
        public ContributedMenuItem ContributedMenuItem
        {
            get
            {
                return GetContributedMenuItem();
            }
        }

        public ShowInHistoryItemHandler(DependencyObject parentControl, IHistoryViewPackage historyViewPackage, ChangeSetWrapper changeSetWrapper)
            : base(parentControl, HistoryCommands.ShowInHistory)
        {
            this.m_historyViewPackage = historyViewPackage;
            m_changeSetWrapper = changeSetWrapper;
        }

        #region IMenuItemProvider Members

        public ContributedMenuItem GetContributedMenuItem()
        {
            // Relevance is one below the show-baselines value that the other history entries use
            // as their base.
            ContributedMenuItem menuItem = new ContributedMenuItem
            {
                Header = ScmUIHistoryViewResources.HistoryCommands_show_in_history_label,
                CommandParameter = null,
                MenuGroup = MenuGroup.scm_EDIT,
                Relevance = Base.RELEVANCE_SHOW_PAFE_SCMMENU_SHOW_BASELINES - 1,
            };

            // A change set without a workspace id still produces an item. The item is disabled and
            // carries neither the command nor the binding.
            if (m_changeSetWrapper.WorkspaceId != null)
            {
                menuItem.CommandBindings.Add(Binding);
                menuItem.Command = HistoryCommands.ShowInHistory;
                menuItem.IsEnabled = true;
            }
            else
            {
                menuItem.IsEnabled = false;
            }

            return menuItem;
        }

        #endregion

        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.HistoryCommands_show_in_history_label; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.ShowInHistoryBinding_error_message; }
        }


        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Without a package no history view can be located, so the handler logs the problem
            // and does nothing.
            if (m_historyViewPackage == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ShowInHistoryItemHandler.PerformExecute(): Invalid event argument or type");
                return;
            }

            // The input covers the change set's whole component. The same input object selects
            // which view to use and is then shown in it.
            IHistoryInput input = new ChangeSetsFromComponent(m_changeSetWrapper.ComponentWrapper);
            HistoryView historyView = m_historyViewPackage.GetHistoryView(input);
            if (historyView == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ShowInHistoryItemHandler.PerformExecute(): Error finding the history view");
                return;
            }

            historyView.ShowHistory(input);
            // The row is selected later, in view_EntriesPopulated, when the view raises
            // EntriesPopulated.
            historyView.EntriesPopulated += view_EntriesPopulated;
        }

        private void view_EntriesPopulated(object sender, EventArgs e)
        {
            // Events from any sender other than a HistoryView are ignored.
            if (!(sender is HistoryView)) {
                return;
            }

            HistoryView view = sender as HistoryView;
            if (!ShouldHandle(view)) {
                return;
            }

            List<HistoryViewItem> items = view.GetAllItems();

            // This is a linear scan. Items whose Wrapper is not a ChangeSetWrapper are skipped,
            // and the first item with a matching ChangeSetId is selected before the loop stops.
            foreach (HistoryViewItem item in items) {
                ChangeSetWrapper itemWrapper = item.Wrapper as ChangeSetWrapper;
                if (itemWrapper != null && m_changeSetWrapper.ChangeSetId.Equals(itemWrapper.ChangeSetId))
                {
                    view.SelectSingleRow(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the view is non-null, its active page is the list page, and its
        /// input is a ChangeSetsFromComponent whose Wrapper is a ComponentWrapper equal to this
        /// change set's component under AreEqual.
        /// </summary>
        private bool ShouldHandle(HistoryView historyView)
        {

            if (historyView == null) {
                return false;
            }

            // Other page ids are refused, which keeps selection on the list page only.
            if (!historyView.GetActiveViewPageId().Equals("com.ibm.team.scm.ui.historyview.list")) {
                return false;
            }
            IHistoryInput input = historyView.GetCurrentInput();

            if (input is com.ibm.team.scm.ui.historyview.view.inputs.ChangeSetsFromComponent) {

                ChangeSetsFromComponent inputCSFile = input as ChangeSetsFromComponent;
                if ((inputCSFile.Wrapper == null) || (!(inputCSFile.Wrapper is ComponentWrapper))) {
                    return false;
                }

                return AreEqual(m_changeSetWrapper.ComponentWrapper, inputCSFile.Wrapper as ComponentWrapper);
            }

            return false;
        }

        /// <summary>
        /// Both wrappers must be non-null and must match on both ComponentId and WorkspaceId. The
        /// same component shown for a different workspace therefore does not count as a match.
        /// </summary>
        private bool AreEqual(ComponentWrapper file1, ComponentWrapper file2)
        {
            return (file1 != null) && (file2 != null) && file1.ComponentId.Equals(file2.ComponentId) && file1.WorkspaceId.Equals(file2.WorkspaceId);
        }

        private readonly ChangeSetWrapper m_changeSetWrapper;
        private readonly IHistoryViewPackage m_historyViewPackage;
    }
}
