/*
 * Drives a change summary panel. It takes a set of change sets and fetches and parses a
 * consolidated changes report in a background operation. It then finds a workspace or baseline
 * context and fetches path reports for it, builds a tree of component, folder and item entries,
 * and binds that tree and any warning messages to the UI. A state flag allows only one computation
 * at a time; the completion callback resets it and raises ConsolidatedChangesComputationComplete.
 * Warning toasters offer follow-up work through their links, and tree and detail rows drive a
 * details pane, context menus and compare editors.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.merges;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.dialogs;
using Diag = com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.foundation.ui.registry;
using RestDTOs = com.ibm.team.scm.rich.rest.dto;
using System.Collections;
using com.ibm.team.foundation.core;
using com.ibm.team.filesystem.changesummary.ui.menu;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using System.Linq;
using System.Drawing;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.wrappers;
#endregion
namespace com.ibm.team.filesystem.changesummary.view
{
    public partial class ChangeSummaryContentControl : UserControl
    {

        /// <summary>
        /// Guards ShowChangeSummary. COMPUTING_CONSOLIDATED_CHANGES is set when ShowChangeSummary
        /// starts work. It goes back to READY either on ShowChangeSummary's own early failures or
        /// in the finally block of ValidateConsolidateChanges.
        /// </summary>
        internal enum State
        {
            READY,
            COMPUTING_CONSOLIDATED_CHANGES
        }

        /// <summary>
        /// Raised from ValidateConsolidateChanges on every completion, including cancellation and
        /// failure. It carries the stored input change sets and a status of true, false, or null
        /// when the computation found nothing to show.
        /// </summary>
        internal event EventHandler<ConsolidatedChangesComputationCompleteArgs> ConsolidatedChangesComputationComplete;
        private readonly ChangeSummaryView m_csView;
        /// <summary>
        /// Top-level entries filled by ChangeSummaryUtil.BuildChangeSummaryDataModel. The
        /// background worker fills this list, and the UI-thread tree rebuild reads it.
        /// ShowChangeSummary clears it for each new summary.
        /// </summary>
        private List<object> m_rootEntries = new List<object>();
        /// <summary>
        /// The collection currently bound as the tree view's DataContext. Each tree rebuild
        /// replaces it with a new instance rather than clearing it.
        /// </summary>
        private ChangeSummaryTreeItems m_treeItemsCollection;
        private readonly ChangeSummaryViewModel m_dataModel;
        /// <summary>
        /// Change sets from the last non-refresh ShowChangeSummary call. They are used for the
        /// caption count, for deriving a context, for opening the change explorer, and as the
        /// payload of the completion event.
        /// </summary>
        private ChangeSetWrapper[] m_currentInputChangeSets;
        /// <summary>
        /// Set by ShowToasterMessages and cleared only by HideToasterMessages.
        /// ClearToasterBarMessages empties the panel without resetting it.
        /// </summary>
        private Boolean m_showingToaster;
        /// <summary>
        /// Built once and reused by reference, which lets the workspace-change worker find and
        /// remove it with Contains and Remove. Its link opens the workspace picker.
        /// </summary>
        private FrameworkElement m_unresolvedPathToasterMessage;
        /// <summary>
        /// Paging warning whose link calls ShowAllChanges. It is shown when the data model reports
        /// that paging is possible.
        /// </summary>
        private FrameworkElement m_tooManyItemsToasterMessage_1;
        /// <summary>
        /// Paging warning whose link opens the change explorer instead. It is shown when the data
        /// model reports that paging is not possible.
        /// </summary>
        private FrameworkElement m_tooManyItemsToasterMessage_2;

        private State m_state = State.READY;
        /// <summary>
        /// When true, ConsolidateChanges requests the complete report instead of the paged one and
        /// adds no paging warning. Only ShowAllChanges sets it; ConsolidateChanges' finally block
        /// and ShowChangeSummary reset it.
        /// </summary>
        private Boolean m_showAll = false;

        public ChangeSummaryContentControl(ChangeSummaryView csView)
        {
            InitializeComponent();
            m_csView = csView;
            m_dataModel = csView.DataModel;
            // The details pane binds straight to the model's collection, so UpdateChangeSetView
            // only has to fill that collection for rows to appear.
            m_detailsPane.DataContext = m_dataModel.DetailsPaneItemsCollection;

            // The three link-bearing toasters are created once here because their identity
            // matters. They are added to the panel again and again, and the unresolved-paths one
            // is looked up by reference.
            m_unresolvedPathToasterMessage = CreateUnresolvedPathsToasterMessage();
            m_tooManyItemsToasterMessage_1 = CreateTooManyItemsToasterMessage_1();
            m_tooManyItemsToasterMessage_2 = CreateTooManyItemsToasterMessage_2();
        }

        /// <summary>
        /// Rebuilds the children of one node from its entry. A component entry gets one child per
        /// parent entry, each filled in turn by recursion, and a parent entry gets one leaf per
        /// item entry. Item entries and any other handles get no children. For example, a component
        /// holding two folders of three files each ends with two children, each with three leaves.
        /// </summary>
        private void RefreshChangeSummaryTreeNode(ChangeSummaryTreeItem treeItem)
        {
            if (treeItem == null || treeItem.Handle == null)
            {
                Diag.RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryContentControl.RefreshChangeSummaryTreeNode(): Invalid tree item or its handle");
                return;
            }

            // A node with a missing handle was rejected above; handles of unknown type fall
            // through both branches and keep whatever children they have.
            if (treeItem.Handle is ChangeSummaryComponentEntry)
            {
                ICollection<ChangeSummaryParentEntry> parentEntries = (treeItem.Handle as ChangeSummaryComponentEntry).Children;
                // Clearing first makes a repeated rebuild replace the children instead of
                // appending duplicates next to old ones.
                treeItem.Clear();
                foreach (ChangeSummaryParentEntry parentEntry in parentEntries)
                {
                    ChangeSummaryTreeItem parentTreeItem = new ChangeSummaryTreeItem(treeItem, parentEntry);
                    treeItem.Add(parentTreeItem);
                    // The recursion stops one level down, because a parent entry's children are
                    // item entries, which take no further calls.
                    RefreshChangeSummaryTreeNode(parentTreeItem);
                }
            }
            else if (treeItem.Handle is ChangeSummaryParentEntry)
            {
                ICollection<ChangeSummaryItemEntry> itemEntries = (treeItem.Handle as ChangeSummaryParentEntry).Children;
                treeItem.Clear();
                foreach (ChangeSummaryItemEntry itemEntry in itemEntries)
                {
                    ChangeSummaryTreeItem itemTreeItem = new ChangeSummaryTreeItem(treeItem, itemEntry);
                    treeItem.Add(itemTreeItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the top-level entries and binds it to the tree view. It
        /// also empties the toaster panel and the details pane. Callers that want to keep warnings
        /// must therefore collect them before calling and show them again afterwards, as both
        /// workers do.
        /// </summary>
        private void RefreshChangeSummaryTreeNode(List<object> rootEntries)
        {
            // Binding the new empty collection up front means an empty input leaves the tree
            // visibly empty rather than showing items from an earlier run.
            m_changeSummaryTreeView.DataContext = m_treeItemsCollection = new ChangeSummaryTreeItems();

            /* Also clear toaster bar and details pane */
            ClearToasterBarMessages();
            ClearDetailsPane();
            // The root node is a hidden parent for the top-level items; only its children go into
            // the bound collection.
            ChangeSummaryTreeItem rootNode = new ChangeSummaryTreeItem(null, null);
            rootNode.Clear();

            if (rootEntries == null || rootEntries.Count <= 0)
            {
                Diag.RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryContentControl.RefreshChangeSummaryTreeNode(): No root entries");
                return;
            }

            foreach (object rootEntry in rootEntries)
            {
                // Only component and parent entries may sit at the top level; any other object in
                // the list is skipped without a trace message.
                if (rootEntry is ChangeSummaryParentEntry || rootEntry is ChangeSummaryComponentEntry)
                {
                    ChangeSummaryTreeItem rootNodeTreeItem = new ChangeSummaryTreeItem(rootNode, rootEntry);
                    rootNode.Add(rootNodeTreeItem);

                    m_treeItemsCollection.Add(rootNodeTreeItem);
                    RefreshChangeSummaryTreeNode(rootNodeTreeItem);
                }
            }

            m_changeSummaryTreeView.DataContext = m_treeItemsCollection;
        }

        /// <summary>
        /// Starts a summary for the given change sets and returns true once the background
        /// operation is queued, not when it finishes; the outcome arrives through
        /// ConsolidatedChangesComputationComplete. It returns false with nothing queued for null or
        /// empty input, while a computation is running, when parsing the input fails, or when the
        /// repository is missing or unreachable. With bRefresh set, the stored input array and the
        /// previously chosen context are kept.
        /// </summary>
        public Boolean ShowChangeSummary(ChangeSetWrapper[] inputChangeSets, Boolean bRefresh)
        {
            if (inputChangeSets == null || inputChangeSets.Length <= 0)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Null or invalid input");
                return false;
            }

            // Only one computation may run at a time. The state is checked before parsing, so a
            // request rejected as busy leaves the data model untouched.
            if (m_state != State.READY)
            {
                Diag.RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryContentControl.ShowChangeSummary(): State is not READY yet; ignoring the request");
                return false;
            }

            if (!m_dataModel.ParseInputChangeSets(inputChangeSets))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Error parsing input change set wrappers");
                return false;
            }

            // The wait cursor and the COMPUTING state are set before the early returns below.
            // Those later returns reset both; otherwise ValidateConsolidateChanges resets them.
            m_csView.Cursor = System.Windows.Input.Cursors.Wait;
            m_state = State.COMPUTING_CONSOLIDATED_CHANGES;
            ClearToasterBarMessages();
            ClearDetailsPane();
            UpdateViewStatus(string.Empty);

            /* If not a refresh op, just store the input changesets and initialize some members... */
            if (!bRefresh)
            {
                // Clearing the context here makes ConsolidateChanges derive a new one from the
                // change sets. On refresh the stored context survives and is reused as it stands.
                m_currentInputChangeSets = inputChangeSets;
                m_dataModel.ContextTypeId = string.Empty;
                m_dataModel.ContextId = string.Empty;
                m_dataModel.ContextName = string.Empty;
            }

            // Results of the previous run are dropped before the worker starts. A stage that
            // produces nothing then leaves null behind, which ValidateConsolidateChanges checks
            // for.
            m_dataModel.ConsolidatedChangesReport = null;
            m_dataModel.ConsolidatedChangeSetsParseResult = null;
            m_dataModel.ConsolidatedChangesPathReports.Clear();
            m_rootEntries.Clear();
            // A new summary always starts paged; only ShowAllChanges asks for the complete report.
            m_showAll = false;

            if (string.IsNullOrEmpty(m_dataModel.RepositoryURI))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Invalid input or null repository");
                // These early exits undo the state and cursor set above, because no completion
                // callback will run for them.
                m_state = State.READY;
                m_csView.Cursor = null;
                return false;
            }

            ITeamRepository repository = null;
            if (!ChangeSummaryUtil.ValidateRepositoryConnection(this.Dispatcher, m_dataModel.RepositoryURI, out repository))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Error validating repository");
                m_state = State.READY;
                m_csView.Cursor = null;
                return false;
            }

            // ConsolidateChanges runs as the worker with a progress monitor, and
            // ValidateConsolidateChanges runs when it ends. The validated repository is the
            // operation input handed to both.
            ChangeSummaryUtil.DoOperation<ITeamRepository, bool?>(this.Dispatcher, ChangeSummaryViewResources.ComputingChangeSummary, false, repository,
                new OperationRunner<ITeamRepository, bool?>.RunWithProgress(ConsolidateChanges),
                new OperationRunner<ITeamRepository, bool?>.RunCompleted(ValidateConsolidateChanges));

            return true;
        }

        /// <summary>
        /// Background worker for a summary. It fetches the consolidated changes report, paged or
        /// complete depending on m_showAll, and parses it. It then works out a context, fetches and
        /// parses path reports for that context, and builds the top-level entries, storing each
        /// intermediate result in the data model. Warning toasters are collected on the way and
        /// shown with the rebuilt tree on the UI thread. Returns true on success, false when a
        /// stage fails, and null when there is nothing to show and nothing to warn about.
        /// </summary>
        private bool? ConsolidateChanges(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Toaster elements are created inside RunInUIThread calls because WPF elements belong
            // to the thread that creates them. The list itself is read later on this thread, so
            // the code relies on those UI-thread calls having run by then.
            List<FrameworkElement> toasterBarMessages = new List<FrameworkElement>(4);
            // The 80 units are consumed in four steps of 20: report fetch, report parse, path
            // report fetch and path report parse. When no context is found, the last two steps are
            // skipped and the monitor ends short of 80.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.ComputingChangeSummary, 80);
            try
            {
                ParmsGetConsolidatedChangesReport changeSetsParam = new ParmsGetConsolidatedChangesReport(m_dataModel, repository);
                RestDTOs.ScmConsolidatedChangesReport consolidatedReport = null;

                if (m_showAll)
                {
                    // The complete variant is used only after the user follows the first paging
                    // warning's link.
                    consolidatedReport = ChangeSummaryUtil.GetCompleteConsolidatedChangesReport(changeSetsParam, monitor);
                }
                else
                {
                    consolidatedReport = ChangeSummaryUtil.GetConsolidatedChangesReport(changeSetsParam, monitor);
                }

                monitor.Worked(20);
                if (consolidatedReport == null)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error while getting consolidated changes report");
                    // Returning false here leaves ConsolidatedChangesReport null, which the
                    // completion callback also detects.
                    return false;
                }

                m_dataModel.ConsolidatedChangesReport = consolidatedReport;

                /* Check if there are any inaccessible components in the results... */
                if (consolidatedReport.InaccessibleComponentCount > 0)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Warning, string.Format("ChangeSummaryContentControl.ConsolidateChanges(): {0} inaccessible components found", consolidatedReport.InaccessibleComponentCount));
                    // The inaccessible-component warning does not depend on component reports, so
                    // it can be the only warning when the report has none.
                    ChangeSummaryUtil.RunInUIThread(this.Dispatcher, false, () =>
                    {
                        toasterBarMessages.Add(CreateToasterMessageForInaccessibleComponents(consolidatedReport.InaccessibleComponentCount));
                    });
                }

                // With no component reports there is nothing to parse. The context, path report
                // and tree stages are skipped, and the method returns null unless an
                // inaccessible-component warning was added.
                if (consolidatedReport.Reports != null && consolidatedReport.Reports.Length > 0)
                {
                    /* First create the toaster message for inaccessible files.. */
                    ChangeSummaryUtil.RunInUIThread(this.Dispatcher, false, () =>
                    {
                        FrameworkElement inaccessibleFilesToaster = CreateAggregateToasterMessageForInaccessibleFiles(consolidatedReport.Reports);
                        if (inaccessibleFilesToaster != null)
                        {
                            Diag.RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryContentControl.ConsolidateChanges(): Inaccessible files found");
                            toasterBarMessages.Add(inaccessibleFilesToaster);
                        }

                        /* Then for multiple pages in the result.. */
                        foreach (RestDTOs.ScmConsolidatedChangesComponentReport report in consolidatedReport.Reports)
                        {
                            // The first report that has a next page adds one paging warning, and
                            // the loop then stops. At most one such warning appears however many
                            // components are paged. While m_showAll is set, none is added, since
                            // the complete report was requested.
                            if (report != null && report.NextPageDescriptor > 0.0d && !m_showAll)
                            {
                                Diag.RTCTrace.Msg(TraceLevel.Warning, string.Format("ChangeSummaryContentControl.ConsolidateChanges(): {0} changes spans across multiple pages.", report.ComponentName));
                                if (m_dataModel.PagingPossible)
                                {
                                    toasterBarMessages.Add(m_tooManyItemsToasterMessage_1);
                                }
                                else
                                {
                                    toasterBarMessages.Add(m_tooManyItemsToasterMessage_2);
                                }
                                break;
                            }
                        }
                    });


                    /* Now start parsing... */
                    ParmsParseConsolidatedChangesReport parseCCRParam = new ParmsParseConsolidatedChangesReport(m_dataModel);
                    // The parse reads the report stored in the model above, so that assignment
                    // must stay ahead of this call.
                    ConsolidatedChangeSetsParseResult parseCCRResult = ChangeSummaryUtil.ParseConsolidatedChangesReport(parseCCRParam, monitor);
                    monitor.Worked(20);
                    if (parseCCRResult == null)
                    {
                        Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error parsing the consolidated changes report");
                        return false;
                    }

                    m_dataModel.ConsolidatedChangeSetsParseResult = parseCCRResult;

                    /* Now fetch and parse the path reports */
                    string contextTypeId = m_dataModel.ContextTypeId;
                    string contextId = m_dataModel.ContextId;
                    string contextName = m_dataModel.ContextName;
                    // An empty ContextId makes the context be derived here; it is empty after a
                    // non-refresh ShowChangeSummary or when none was ever found. Otherwise the
                    // stored context is reused as it stands.
                    if (String.IsNullOrEmpty(contextId))
                    {
                        // Only the first input change set's component decides whether a baseline
                        // context applies.
                        if (m_currentInputChangeSets.Length > 0 && m_currentInputChangeSets[0].ComponentWrapper != null)
                        {
                            ComponentWrapper wrapper = m_currentInputChangeSets[0].ComponentWrapper;
                            contextTypeId = wrapper.GetContextTypeId();
                            if (ScmCommonConstants.MapContextTypeId(contextTypeId) == "Baseline")
                            {
                                contextId = wrapper.BaselineId;
                                /* Looks like the component wrapper input has the baseline item id; lets get the baseline name as well */
	                            List<String> baselineIds = new List<String>(){contextId};
	                            // The baseline lookup only builds a display name from the
	                            // baseline's id and name; contextId stays the baseline item id
	                            // either way.
	                            ParmsGetBaselines parameters = new ParmsGetBaselines() { repositoryUrl=wrapper.RepositoryURL, baselineItemIds = baselineIds.ToArray()};
                                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor);
                                GetBaselinesDTO resp = client.getBaselines(parameters, monitor);
                                // If the lookup returns no baseline, contextName keeps the value
                                // copied from the data model.
                                if (resp.BaselinesInRepository.Length > 0 && resp.BaselinesInRepository[0] != null)
                                {
                                    BaselineDTO baseline = resp.BaselinesInRepository[0];
                                    contextName = String.Format(ChangeSummaryViewResources.ChangeSummaryContentControl_BaselineIdAndName, baseline.Id, baseline.Name);
                                }
                            }
                            
                        }

                        // Anything not mapped to a baseline is treated as a workspace. The
                        // workspace the change sets come from is tried first. If none is found, or
                        // a stream was found in its place, a default workspace for the components
                        // in the parse result is used.
                        if (ScmCommonConstants.MapContextTypeId(contextTypeId) != "Baseline")
                        {
                            contextTypeId = "Workspace";
                            bool bShowingStreamInstead = false;
                            contextId = ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(m_currentInputChangeSets, out bShowingStreamInstead, out contextName);
                            if (string.IsNullOrEmpty(contextId) || bShowingStreamInstead)
                            {
                                List<string> componentIds = new List<string>();
                                componentIds.AddRange(m_dataModel.ConsolidatedChangeSetsParseResult.ComponentId2ConsolidatedChangesComponentReportMap.Keys);
                                contextId = ChangeSummaryUtil.GetDefaultWorkspaceInfo(repository, componentIds, out contextName);
                            }
                        }
                    }

                    // With no context at all, path reports are skipped and the tree is built
                    // without them.
                    if (!string.IsNullOrEmpty(contextId))
                    {
                        // fetch the path report for the current workspace
                        ParmsGetConsolidatedChangesPathReport getCCPRParam = new ParmsGetConsolidatedChangesPathReport(m_dataModel, repository, contextTypeId, contextId, contextName);
                        // The path report parameters carry the context chosen above, so the
                        // reports match the workspace or baseline named in the caption.
                        List<RestDTOs.ScmConsolidatedChangeSetsPathReport> getCCPRResult = ChangeSummaryUtil.GetConsolidatedChangesPathReport(getCCPRParam, monitor);
                        monitor.Worked(20);
                        if (getCCPRResult == null)
                        {
                            Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error while getting path reports");
                            return false;
                        }

                        // The reports are replaced rather than appended, so only the reports for
                        // the current context remain.
                        m_dataModel.ConsolidatedChangesPathReports.Clear();
                        m_dataModel.ConsolidatedChangesPathReports.AddRange(getCCPRResult);

                        ParmsParseConsolidatedChangesPathReport parseCCPRParam = new ParmsParseConsolidatedChangesPathReport(m_dataModel);
                        Boolean parseCCPRResult = ChangeSummaryUtil.ParseConsolidatedChangesPathReport(parseCCPRParam, monitor);

                        if (parseCCPRResult == false)
                        {
                            Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error while parsing path reports");
                            return false;
                        }
                        monitor.Worked(20);
                    }

                    // The chosen context is stored so that a later refresh reuses it and
                    // OpenInChangeExplorer can pass it on.
                    m_dataModel.ContextTypeId = contextTypeId;
                    m_dataModel.ContextId = contextId;
                    m_dataModel.ContextName = contextName;
                    // The caption shows the context name, or the plain change set count when no
                    // name was found.
                    ChangeSummaryUtil.RunInUIThread(this.Dispatcher, true, () =>
                    {
                        this.UpdateViewStatus(contextName);
                    });

                    /* Check if there are any entries that have unresolved paths... */
                    if (parseCCRResult.UnresolvedParentIds.Count > 0)
                    {
                        Diag.RTCTrace.Msg(TraceLevel.Warning, string.Format("ChangeSummaryContentControl.ConsolidateChanges(): {0} unresolved paths found", parseCCRResult.UnresolvedParentIds.Count));
                        toasterBarMessages.Add(m_unresolvedPathToasterMessage);
                    }

                    /* Finally build the data model... */
                    if (!ChangeSummaryUtil.BuildChangeSummaryDataModel(m_dataModel, m_rootEntries))
                    {
                        Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewContentControl.ConsolidateChanges(): Error building data model");
                        return false;
                    }
                }

                /* When no ChangeSummaryData can be generated and their are no exceptions (eg. too many items or unresolved paths) to report, return null indicating no ChangeSummaryData */
                if (m_rootEntries.Count == 0 && toasterBarMessages.Count <= 0)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryContentControl.ConsolidateChanges(): No affected items found; returning null");
                    return null;
                }

                /* Now update the UI with the new model */
                ChangeSummaryUtil.RunInUIThread(this.Dispatcher, false, () =>
                {
                    RefreshChangeSummaryTreeNode(m_rootEntries);
                    if (toasterBarMessages.Count > 0)
                    {
                        ShowToasterMessages(toasterBarMessages);
                    }
                    else
                    {
                        if (m_showingToaster)
                        {
                            HideToasterMessages();
                        }
                    }
                });
            }
            finally
            {
                monitor.Done();
                // Resetting here means a show-all request affects only the one run it started,
                // whether that run succeeded, failed or threw.
                m_showAll = false;
            }

            return true;
        }

        /// <summary>
        /// Completion callback for ConsolidateChanges. It logs cancellation, errors and stages that
        /// produced nothing, and shows errors to the user through the exception handler. Its status
        /// starts as false and takes the worker's result only when no check returns first. The
        /// finally block raises ConsolidatedChangesComputationComplete and returns the control to
        /// READY with a normal cursor, so later ShowChangeSummary calls are accepted again.
        /// </summary>
        private void ValidateConsolidateChanges(Object param, bool? result, bool isCancelled, Exception error)
        {
            bool? status = false;
            try
            {
                if (isCancelled)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Operation Cancelled");
                    return;
                }

                if (error != null)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, string.Format("ChangeSummaryContentControl.ValidateConsolidateChanges(): Exception while getting consolidated change set report; Message: {0}", error.Message));
                    // The exception goes to the shared exception handler with this view's caption
                    // and the report-fetch error text.
                    com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSummaryViewResources.Caption, ChangeSummaryViewResources.ErrorFetchingConsolidatedChangesReport, error);
                    return;
                }

                if (m_dataModel.ConsolidatedChangesReport == null)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Error while getting consolidated change set report");
                    return;
                }

                // A missing parse result counts as a failure only when the report had component
                // reports; with none, the worker skips parsing on purpose.
                if (m_dataModel.ConsolidatedChangeSetsParseResult == null && m_dataModel.ConsolidatedChangesReport.Reports != null)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Error while parsing consolidated change set report");
                    return;
                }

                // A missing path report list is only logged; status still takes the worker's
                // result.
                if (m_dataModel.ConsolidatedChangesPathReports == null)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Error while getting consolidated change set path report");
                }

                // Status may become null here, meaning the worker found nothing to show.
                status = result;
                if (status == false)
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Operation failed");
                }
            }
            finally
            {
                // GUI should only be touched inside the ivoking thread
                ChangeSummaryUtil.RunInUIThread(this.Dispatcher, true, () =>
                {
                    if (this.ConsolidatedChangesComputationComplete != null)
                    {
                        // The event fires before the state returns to READY. A handler that calls
                        // ShowChangeSummary straight from inside it would still see the computing
                        // state and be refused.
                        this.ConsolidatedChangesComputationComplete(this, new ConsolidatedChangesComputationCompleteArgs(m_currentInputChangeSets, status));
                    }

                    /* Reset the state */
                    m_state = State.READY;
                    m_csView.Cursor = null;
                });
            }
        }

        /// <summary>
        /// Opens the change explorer for every change set id in the data model, with the current
        /// repository and context. It is the link target of the second paging warning. It returns
        /// quietly when no input change sets are stored and logs when no explorer provider is
        /// available.
        /// </summary>
        private void OpenInChangeExplorer(object sender, RoutedEventArgs args)
        {
            if (m_currentInputChangeSets == null || m_currentInputChangeSets.Length <= 0)
            {
                return;
            }

            IChangeSetExplorerViewProvider provider = ChangeSummaryUtil.GetChangeExplorerViewProvider();
            if (provider != null)
            {
                List<String> changeSetIds = new List<string>();
                changeSetIds.AddRange(m_dataModel.CsId2CsWrapperMap.Keys);
                ChangeSetExplorerView.ShowChangeSets(changeSetIds.ToArray(), m_dataModel.RepositoryURI, m_dataModel.ContextId, provider.GetChangeSetExplorerView());
            }
            else
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.OpenInChangeExplorer(): Provider is not available; Cannot open the Change Explorer");
            }
        }

        /// <summary>
        /// Link handler of the first paging warning: it reruns ConsolidateChanges asking for the
        /// complete report. The m_showAll check ignores further clicks while such a run is pending;
        /// the worker resets the flag when it ends. Unlike ShowChangeSummary, it does not change
        /// m_state, clear earlier results or set the wait cursor, though the completion callback
        /// still sets READY.
        /// </summary>
        private void ShowAllChanges(object sender, RoutedEventArgs args)
        {
            if (m_showAll)
            {
                return;
            }

            m_showAll = true;
            ITeamRepository repository = null;
            if (!ChangeSummaryUtil.ValidateRepositoryConnection(this.Dispatcher, m_dataModel.RepositoryURI, out repository))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ShowAllChanges(): Error validating repository");
                return;
            }

            ChangeSummaryUtil.DoOperation<ITeamRepository, bool?>(this.Dispatcher, ChangeSummaryViewResources.ComputingChangeSummary, false, repository,
                new OperationRunner<ITeamRepository, bool?>.RunWithProgress(ConsolidateChanges),
                new OperationRunner<ITeamRepository, bool?>.RunCompleted(ValidateConsolidateChanges));
        }

        /// <summary>
        /// Link handler of the unresolved-paths warning. It lets the user pick a workspace from the
        /// repository and recomputes only the path reports and the tree for it, running the
        /// ChangeWorkspace overload below as a background operation. Closing the dialog without a
        /// selection does nothing.
        /// </summary>
        internal void ChangeWorkspace(object sender, RoutedEventArgs args)
        {
            // check the repo and show the workspace/stream picker ui...
            ITeamRepository repository = null;
            if (!ChangeSummaryUtil.ValidateRepositoryConnection(this.Dispatcher, m_dataModel.RepositoryURI, out repository))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ChangeWorkspace(): Error validating repository connection");
                return;
            }

            WorkspaceStreamPickerDataContext wsPickerDataContext = new WorkspaceStreamPickerDataContext(repository);
            WorkspaceStreamPickerDialog wsPickerDialog = new WorkspaceStreamPickerDialog(this, wsPickerDataContext);
            WPFUtil.ShowModalDialog(wsPickerDialog);
            // A null DialogResult counts as not accepted, the same as an explicit cancel.
            if (!wsPickerDialog.DialogResult.GetValueOrDefault() || !wsPickerDialog.DialogResult.HasValue || wsPickerDialog.SelectedWorkspace == null)
            {
                return;
            }

            BasicWorkspaceDetails selectedWorkspace = wsPickerDialog.SelectedWorkspace;
            Diag.RTCTrace.Msg(TraceLevel.Verbose, string.Format("ChangeSummaryContentControl.ChangeWorkspace(): Selected Workspace is {0}", selectedWorkspace.Name));

            // The context type is always "Workspace" here, and the picked item's id and name
            // become the context id and name.
            ParmsGetConsolidatedChangesPathReport getCCPRParam = new ParmsGetConsolidatedChangesPathReport(m_dataModel, repository, "Workspace", selectedWorkspace.ItemId, selectedWorkspace.Name);
            ChangeSummaryUtil.DoOperation<ParmsGetConsolidatedChangesPathReport, bool>(this.Dispatcher, ChangeSummaryViewResources.ComputingChangeSummary, false, getCCPRParam,
                new OperationRunner<ParmsGetConsolidatedChangesPathReport, bool>.RunWithProgress(ChangeWorkspace),
                new OperationRunner<ParmsGetConsolidatedChangesPathReport, bool>.RunCompleted(ValidateChangeWorkspace));
        }

        /// <returns> true, if the operation was successful; false, otherwise</returns>
        private Boolean ChangeWorkspace(ParmsGetConsolidatedChangesPathReport param, IProgressMonitor monitor)
        {
            // Background half of a workspace change. It keeps the consolidated report and parse
            // result already in the model and only refetches and reparses path reports for the
            // chosen context, then rebuilds the tree. It reads the parse result stored by an
            // earlier ConsolidateChanges run.
            if (param == null || param.Model == null)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ChangeWorkspace(): Invalid input");
                return false;
            }

            List<FrameworkElement> toasterBarMessages = null;
            // The current warnings are copied on the UI thread before any work. The tree rebuild
            // at the end clears the toaster panel, and this copy is what gets shown again.
            ChangeSummaryUtil.RunInUIThread(this.Dispatcher, false, () => toasterBarMessages = this.GetCurrentToasterMessages());

            List<RestDTOs.ScmConsolidatedChangeSetsPathReport> getCCPRResult = ChangeSummaryUtil.GetConsolidatedChangesPathReport(param, monitor);
            if (getCCPRResult == null)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewContentControl.ChangeWorkspace(): Error while doing GetConsolidatedChangesPathReport operation");
                return false;
            }


            // Old path reports are replaced before parsing, so on a parse failure the model holds
            // the new reports while the context fields still name the previous context.
            m_dataModel.ConsolidatedChangesPathReports.Clear();
            m_dataModel.ConsolidatedChangesPathReports.AddRange(getCCPRResult);

            ParmsParseConsolidatedChangesPathReport parseCCPRParam = new ParmsParseConsolidatedChangesPathReport(m_dataModel);
            if (!ChangeSummaryUtil.ParseConsolidatedChangesPathReport(parseCCPRParam, monitor))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewContentControl.ChangeWorkspace(): Error while doing ParseConsolidatedChangesPathReport operation");
                return false;
            }

            // The context fields change only after both path stages succeed; a failure in either
            // leaves the previous context stored.
            m_dataModel.ContextTypeId = param.ContextTypeId;
            m_dataModel.ContextId = param.ContextId;
            m_dataModel.ContextName = param.ContextName;
            ChangeSummaryUtil.RunInUIThread(this.Dispatcher, true, () =>
            {
                this.UpdateViewStatus(param.ContextName);
            });

            // Keeps the unresolved-paths warning in step with the new path reports. It is added
            // when parents remain unresolved and removed when the new workspace resolves them all;
            // any other warning in the copy is kept.
            if (m_dataModel.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Count > 0)
            {
                if (!toasterBarMessages.Contains(m_unresolvedPathToasterMessage))
                {
                    toasterBarMessages.Add(m_unresolvedPathToasterMessage);
                }
            }
            else
            {
                if (toasterBarMessages.Contains(m_unresolvedPathToasterMessage))
                {
                    toasterBarMessages.Remove(m_unresolvedPathToasterMessage);
                }
            }

            if (!ChangeSummaryUtil.BuildChangeSummaryDataModel(m_dataModel, m_rootEntries))
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryViewContentControl.ChangeWorkspace(): Error building data model");
                return false;
            }

            /* Refresh (on UI thread) the UI everytime the data model is built */
            if (m_rootEntries.Count > 0)
            {
                ChangeSummaryUtil.RunInUIThread(this.Dispatcher, false, () =>
                {
                    RefreshChangeSummaryTreeNode(m_rootEntries);
                    if (toasterBarMessages.Count > 0)
                    {
                        ShowToasterMessages(toasterBarMessages);
                    }
                    else
                    {
                        if (m_showingToaster)
                        {
                            HideToasterMessages();
                        }
                    }
                });
            }
            return true;
        }

        /// <summary>
        /// Completion callback for the workspace change. It only logs and reports errors; unlike
        /// ValidateConsolidateChanges, it raises no event and leaves m_state and the cursor
        /// unchanged.
        /// </summary>
        private void ValidateChangeWorkspace(ParmsGetConsolidatedChangesPathReport param, bool result, bool isCancelled, Exception e)
        {
            if (isCancelled)
            {
                Diag.RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryContentControl.ValidateChangeWorkspace(): Operation Cancelled");
                return;
            }

            if (e != null)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, string.Format("ChangeSummaryContentControl.ValidateChangeWorkspace(): Exception while getting consolidated change set report; Message: {0}", e.Message));
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSummaryViewResources.Caption, ChangeSummaryViewResources.ErrorFetchingConsolidatedChangesReport, e);
                return;
            }

            // The check reads the model through the operation's parameters, which refer to the
            // control's own data model.
            if (param.Model.ConsolidatedChangesPathReports == null)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ValidateChangeWorkspace(): Error while getting consolidated change set path report");
                return;
            }

            if (!result)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ValidateChangeWorkspace(): Operation failed");
            }
        }

        /// <summary>
        /// Sets the view caption to the resource caption, followed by " - " and a status naming how
        /// many change sets are shown and, when given, the context name. With no stored input, only
        /// the plain caption is set. For example, one change set with an empty name uses the
        /// single-change-set text unformatted, while three change sets and a name format the plural
        /// text with 3 and that name.
        /// </summary>
        private void UpdateViewStatus(String workspaceName)
        {
            string viewCaption = ChangeSummaryViewResources.Caption;
            if (m_currentInputChangeSets == null || m_currentInputChangeSets.Length <= 0)
            {
                m_csView.OnCaptionSet(viewCaption);
                return;
            }

            string tempStatus = string.Empty;
            if (string.IsNullOrEmpty(workspaceName))
            {
                // The count comes from the stored input array, which a refresh does not replace.
                tempStatus = (m_currentInputChangeSets.Length == 1) ? ChangeSummaryViewResources.ViewStatus_ShowingChangeSet : String.Format(ChangeSummaryViewResources.ViewStatus_ShowingChangeSets, m_currentInputChangeSets.Length);
            }
            else
            {
                tempStatus = (m_currentInputChangeSets.Length == 1) ? String.Format(ChangeSummaryViewResources.ViewStatus_ShowingChangeSetWithContext, workspaceName) :
                    String.Format(ChangeSummaryViewResources.ViewStatus_ShowingChangeSetsWithContext, m_currentInputChangeSets.Length, workspaceName);
            }

            // If the chosen status text is empty, OnCaptionSet is not called and the caption stays
            // as it was.
            if (!string.IsNullOrEmpty(tempStatus))
            {
                viewCaption = string.Format("{0} - {1}", viewCaption, tempStatus);
                m_csView.OnCaptionSet(viewCaption);
            }
        }

        /// <summary>
        /// Snapshot of the panel's children as a new list, so callers can zenvonor without
        /// touching the panel. Must run on the UI thread.
        /// </summary>
        private List<FrameworkElement> GetCurrentToasterMessages()
        {
            List<FrameworkElement> currentMessages = new List<FrameworkElement>();
            if (m_ToasterPanel.Children.Count <= 0)
            {
                return currentMessages;
            }

            foreach (UIElement messageItem in m_ToasterPanel.Children)
            {
                currentMessages.Add(messageItem as FrameworkElement);
            }
            return currentMessages;
        }

        /// <summary>
        /// Mirrors the tree's selection into the data model, which the key handlers, context menu
        /// and details pane read. A selection that is not a tree item clears it. The details pane
        /// is refreshed only while visible; ShowDetailsPane refreshes it when it is shown later.
        /// </summary>
        private void TreeViewItemSelectedCb(Object sender, RoutedEventArgs e)
        {
            if (sender is TreeView)
            {
                Object selection = m_changeSummaryTreeView.SelectedItem;
                if (selection is ChangeSummaryTreeItem)
                {
                    m_dataModel.Selection = selection as ChangeSummaryTreeItem;
                }
                else
                {
                    m_dataModel.Selection = null;
                }

                if (IsDetailsPaneVisible())
                {
                    UpdateChangeSetView();
                }
            }
        }

        /// <summary>
        /// A right click first selects the row under the pointer, so the model's selection names
        /// that row when the context menu handler runs. A blank ContextMenu is attached for that
        /// handler to fill.
        /// </summary>
        private void TreeViewItemMouseRightButtonDownCb(System.Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TreeViewItem selectedItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (selectedItem != null && selectedItem.ItemsSource != null && selectedItem.ItemsSource is ChangeSummaryTreeItem)
            {
                selectedItem.IsSelected = true;
                if (selectedItem.ContextMenu == null)
                {
                    selectedItem.ContextMenu = new ContextMenu();
                }
            }
        }

        /// <summary>
        /// Enter acts on the model's selection. Components and folders toggle expansion; incomplete
        /// items open the details pane and may show an info dialog; complete items open in a
        /// compare editor in the background. It returns early when nothing is selected or the key
        /// came from outside a tree row.
        /// </summary>
        private void TreeViewItemKeyDownCb(Object sender, KeyEventArgs e)
        {
            if (this.m_dataModel.Selection == null || e == null)
            {
                return;
            }

            TreeViewItem selectedItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (selectedItem == null)
            {
                return;
            }

            ChangeSummaryTreeItem treeItem = m_dataModel.Selection;
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Object selected = treeItem.Handle;
                if (selected == null)
                {
                    return;
                }

                if (selected is ChangeSummaryComponentEntry || selected is ChangeSummaryParentEntry)
                {
                    // Toggling IsExpanded on the tree item expands or collapses the bound row.
                    treeItem.IsExpanded = !treeItem.IsExpanded;
                }
                else if (selected is ChangeSummaryItemEntry)
                {
                    ChangeSummaryItemEntry item = selected as ChangeSummaryItemEntry;
                    // An incomplete item opens the details pane instead of a compare editor. The
                    // info dialog appears only while the preference is on, and its checkbox writes
                    // the do-not-ask-again key named here into the change summary preferences.
                    if (item.IsIncomplete)
                    {
                        this.ShowDetailsPane(true);
                        bool bShowIncompleteInfoMessage = ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges;
                        if (bShowIncompleteInfoMessage)
                        {
                            DoNotAskAgainCheckbox doNotAskCheckbox = new DoNotAskAgainCheckbox("changesummary.prefs", ChangeSummaryViewResources.DoNotAskAgain, ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName, "changesummary.no_details_pane_prompt_on_incomplete_changes", string.Empty);
                            MessageDetails msgDetails = new MessageDetails(ChangeSummaryViewResources.IncompleteAggregateDialog, MessageId.CRRTC8542W, ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction, ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);
                            BasicMessageDialogWithDetails dlg = new BasicMessageDialogWithDetails(m_csView, ChangeSummaryViewResources.IncompleteAggregateDialog_Title, msgDetails, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                            dlg.SetDialogContent(doNotAskCheckbox.CreateDialogContent());
                            WPFUtil.ShowModalDialog(dlg);
                        }
                    }
                    else
                    {
                        ProgressMonitorDialog dialog = new ProgressMonitorDialog(this, ChangeSummaryViewResources.OpenInCompareEditor_Title);
                        // The runner is set non-blocking and reports through a progress dialog;
                        // its completion delegate only logs cancellation and errors.
                        OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog) { IsBlocking = false };
                        runner.Run(delegate(object input, IProgressMonitor monitor)
                        {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OpenInCompareEditor_Title, 100);
                            try
                            {
                                // The sub-monitor takes all 100 units begun above, so the compare
                                // operation's progress fills the whole dialog.
                                ChangeSummaryUtil.OpenInCompareEditor(item, this.m_dataModel.RepositoryURI, new SubProgressMonitor(monitor, 100));
                            }
                            finally
                            {
                                monitor.Done();
                            }
                            return null;
                        },
                        null,
                        delegate(object input, object result, bool isCancelled, Exception error)
                        {
                            if (isCancelled)
                            {
                                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryContentControl.TreeViewItemKeyDownCb(): Compare Operation Cancelled");
                            }
                            else if (error != null)
                            {
                                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.TreeViewItemKeyDownCb(): Exception during compare operation");
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Double-click counterpart of the Enter handler, with the same three outcomes. The entry
        /// comes from the clicked row's header rather than from the model's selection, so it acts
        /// on the row under the pointer. The model's selection must still be non-null, or nothing
        /// happens.
        /// </summary>
        private void TreeViewItemDoubleClickCb(Object sender, MouseButtonEventArgs e)
        {
            if (this.m_dataModel.Selection == null || e == null)
            {
                return;
            }

            TreeViewItem selectedItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (selectedItem == null)
            {
                return;
            }

            ChangeSummaryTreeItem treeItem = selectedItem.Header as ChangeSummaryTreeItem;
            Object selected = treeItem.Handle;
            if (selected == null)
            {
                return;
            }

            if (selected is ChangeSummaryComponentEntry || selected is ChangeSummaryParentEntry)
            {
                treeItem.IsExpanded = !treeItem.IsExpanded;
            }
            else if (selected is ChangeSummaryItemEntry)
            {
                ChangeSummaryItemEntry item = selected as ChangeSummaryItemEntry;
                if (item.IsIncomplete)
                {
                    this.ShowDetailsPane(true);
                    bool bShowIncompleteInfoMessage = ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges;
                    if (bShowIncompleteInfoMessage)
                    {
                        DoNotAskAgainCheckbox doNotAskCheckbox = new DoNotAskAgainCheckbox("changesummary.prefs", ChangeSummaryViewResources.DoNotAskAgain, ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName, "changesummary.no_details_pane_prompt_on_incomplete_changes", string.Empty);
                        MessageDetails msgDetails = new MessageDetails(ChangeSummaryViewResources.IncompleteAggregateDialog, MessageId.CRRTC8542W, ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction, ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);
                        BasicMessageDialogWithDetails dlg = new BasicMessageDialogWithDetails(m_csView, ChangeSummaryViewResources.IncompleteAggregateDialog_Title, msgDetails, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                        dlg.SetDialogContent(doNotAskCheckbox.CreateDialogContent());
                        WPFUtil.ShowModalDialog(dlg);
                    }
                }
                else
                {
                    ProgressMonitorDialog dialog = new ProgressMonitorDialog(this, ChangeSummaryViewResources.OpenInCompareEditor_Title);
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(dialog) { IsBlocking = false };
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OpenInCompareEditor_Title, 100);
                        try
                        {
                            ChangeSummaryUtil.OpenInCompareEditor(item, this.m_dataModel.RepositoryURI, new SubProgressMonitor(monitor, 100));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                        return null;
                    },
                    null,
                    delegate(object input, object result, bool isCancelled, Exception error)
                    {
                        if (isCancelled)
                        {
                            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryContentControl.TreeViewItemDoubleClickCb(): Compare Operation Cancelled");
                        }
                        else if (error != null)
                        {
                            com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.TreeViewItemDoubleClickCb(): Exception during compare operation");
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Fills the clicked row's context menu according to its entry type. Components get an
        /// expand-children item. Folders get a read-access item and expand-children. Items get a
        /// read-access item, plus compare editor for files. Contributed items are then merged in
        /// for a selection object: a wrapper when the component is known, otherwise the raw entry.
        /// A menu left empty is removed.
        /// </summary>
        private void TreeViewItemContextMenuOpeningCb(System.Object sender, ContextMenuEventArgs e)
        {
            if (this.m_dataModel.Selection == null || e == null || e.OriginalSource == null)
            {
                return;
            }

            ChangeSummaryTreeItem treeItem = m_dataModel.Selection;
            Object selectedEntry = treeItem.Handle;
            if (selectedEntry == null)
            {
                Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.TreeViewItemContextMenuOpeningCb(): Invalid handle; returning");
                return;
            }

            TreeViewItem selectedItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (selectedItem == null)
            {
                return;
            }

            if (selectedItem.ContextMenu == null)
            {
                selectedItem.ContextMenu = new ContextMenu();
            }

            if (selectedEntry is ChangeSummaryComponentEntry)
            {
                ChangeSummaryComponentEntry componentEntry = selectedEntry as ChangeSummaryComponentEntry;
                List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
                List<ChangeSummaryTreeItem> selection = new List<ChangeSummaryTreeItem>();
                selection.Add(treeItem);
                // The expand handler gets a one-element selection holding this tree item.
                menuItems.Add(new ExpandCollapseChildrenHandler(this, m_csView, selection, true, ChangeSummaryViewResources.ExpandChildren).GetContributedMenuItem());
                // When the component is known, contributors see its wrapper; otherwise they see
                // the raw entry.
                if (m_dataModel.ComponentId2ComponentWrapperMap.ContainsKey(componentEntry.ItemId))
                {
                    ComponentWrapper compWrapper = m_dataModel.ComponentId2ComponentWrapperMap[componentEntry.ItemId];
                    if (compWrapper != null)
                    {
                        ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, compWrapper), menuItems.ToArray(), selectedItem.ContextMenu);
                    }
                }
                else
                {
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, selectedEntry), menuItems.ToArray(), selectedItem.ContextMenu);
                }
            }
            else if (selectedEntry is ChangeSummaryParentEntry)
            {
                ChangeSummaryParentEntry parentEntry = selectedEntry as ChangeSummaryParentEntry;
                List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
                ComponentWrapper compWrapper = ChangeSummaryUtil.GetComponentWrapperFromParentEntry(m_dataModel, parentEntry);
                string workspaceId = string.Empty;
                string componentId = string.Empty;
                if (compWrapper != null)
                {
                    componentId = compWrapper.ComponentId;
                    workspaceId = compWrapper.WorkspaceId;
                    // When WorkspaceId is empty, the workspace wrapper's item id is used instead;
                    // with neither, the id stays empty.
                    if (string.IsNullOrEmpty(workspaceId) && compWrapper.WorkspaceWrapper != null)
                    {
                        workspaceId = compWrapper.WorkspaceWrapper.ItemId;
                    }
                }
                // ACCESS PERMISSIONS
                ReadAccessHandlerArguments accessArgsParent = new ReadAccessHandlerArguments();
                VersionableInfo parentInfo = new VersionableInfo();
                parentInfo.ItemID = parentEntry.ItemId;
                // The parent entry is always described as a folder in the given namespace, with
                // the workspace as its parent seed.
                parentInfo.Type = ChangeSummaryUtil.ITEM_TYPE_FOLDER;
                parentInfo.TypeNamespace = "com.ibm.team.scm";
                accessArgsParent.versionables = new List<VersionableInfo> { parentInfo };
                accessArgsParent.repositoryURL = m_dataModel.RepositoryURI;
                accessArgsParent.componentID = componentId;
                accessArgsParent.parentSeed_ItemID = workspaceId;
                accessArgsParent.parentSeed_repoUrl = m_dataModel.RepositoryURI;
                accessArgsParent.parentSeed_Type = "workspace";
                // The read-access item comes first in the menu list, ahead of expand-children.
                menuItems.Add(AccessPermissionHandler.GetContributedMenuItem(accessArgsParent));
                List<ChangeSummaryTreeItem> selection = new List<ChangeSummaryTreeItem>();
                selection.Add(treeItem);
                menuItems.Add(new ExpandCollapseChildrenHandler(this, m_csView, selection, true, ChangeSummaryViewResources.ExpandChildren).GetContributedMenuItem());

                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, selectedEntry), menuItems.ToArray(), selectedItem.ContextMenu);
            }
            else if (selectedEntry is ChangeSummaryItemEntry)
            {
                ChangeSummaryItemEntry itemEntry = selectedEntry as ChangeSummaryItemEntry;
                List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();
                ComponentWrapper compWrapper = ChangeSummaryUtil.GetComponentWrapperFromItemEntry(m_dataModel, itemEntry);
                string componentId = string.Empty;
                string workspaceId = string.Empty;
                if (compWrapper != null)
                {
                    componentId = compWrapper.ComponentId;
                    workspaceId = compWrapper.WorkspaceId;
                    if (string.IsNullOrEmpty(workspaceId) && compWrapper.WorkspaceWrapper != null)
                    {
                        workspaceId = compWrapper.WorkspaceWrapper.ItemId;
                    }
                }
                else
                {
                    // get component and workspace ids from the item entry's parent component
                    ChangeSummaryComponentEntry compEntry = itemEntry.ParentComponent;
                    if (compEntry != null)
                    {
                        componentId = compEntry.ItemId;
                        workspaceId = compEntry.WorkspaceId;
                    }
                }

                // ACCESS PERMISSIONS
                ReadAccessHandlerArguments accessArgs = new ReadAccessHandlerArguments();
                VersionableInfo info = new VersionableInfo();
                info.ItemID = itemEntry.ItemId;
                info.Type = itemEntry.ItemHandle.ItemType;
                info.TypeNamespace = itemEntry.ItemHandle.ItemNamespace;
                accessArgs.versionables = new List<VersionableInfo> { info };
                accessArgs.componentID = componentId;
                accessArgs.repositoryURL = m_dataModel.RepositoryURI;
                // Only folders get a workspace parent seed; files and symlinks are described
                // without one.
                if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                {
                    accessArgs.parentSeed_ItemID = workspaceId;
                    accessArgs.parentSeed_repoUrl = m_dataModel.RepositoryURI;
                    accessArgs.parentSeed_Type = "workspace";
                }
                menuItems.Add(AccessPermissionHandler.GetContributedMenuItem(accessArgs));

                // file only stuff
                if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FILE))
                {
                    // Opening a file's menu when the item is incomplete also shows the details
                    // pane as a side effect.
                    if (itemEntry.IsIncomplete)
                    {
                        ShowDetailsPane(true);
                    }
                    // The compare handler is tied to the element that raised the event, with the
                    // item entry as its subject.
                    menuItems.Add(new OpenInCompareEditorCommandHandler(sender as DependencyObject, ChangeSummaryViewCommands.OpenInCompareEditorCommand, this.m_dataModel, itemEntry, this.m_dataModel.RepositoryURI).GetContributedMenuItem());
                }

                // The selection defaults to the raw entry. A wrapper replaces it only when the
                // component is known and the type is file, folder or symlink.
                Object parameter = selectedEntry;
                if (compWrapper != null)
                {
                    if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FILE))
                    {
                        FileItemWrapper file = null;
                        // The file wrapper carries the aggregated final state id as the version to
                        // act on.
                        file = new FileItemWrapper(compWrapper, itemEntry.ItemId, itemEntry.Name, itemEntry.AggregatedFinalStateId, null);
                        parameter = file;
                    }
                    else if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                    {
                        FolderWrapper folder = null;
                        global::com.ibm.team.scm.Folder folderHandle = new global::com.ibm.team.scm.Folder();
                        folder = new FolderWrapper(compWrapper, itemEntry.ItemId, folderHandle, null);
                        parameter = folder;
                    }
                    else if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_SYMLINK))
                    {
                        SymbolicLinkItemWrapper symLink = null;
                        symLink = new SymbolicLinkItemWrapper(compWrapper, itemEntry.ItemId, itemEntry.Name, null, null);
                        parameter = symLink;
                    }
                }

                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, parameter), menuItems.ToArray(), selectedItem.ContextMenu);
            }

            // Removing a menu that ended with no items means no empty popup opens for this row.
            if (selectedItem.ContextMenu.Items == null || selectedItem.ContextMenu.Items.Count == 0)
            {
                selectedItem.ContextMenu = null;
            }
        }

        /// <summary>
        /// Builds the details pane menu from the selected review rows and opens it by hand. Handled
        /// is set so the framework does not open the menu itself. The menu opens only if
        /// contributions added items, and rows that are not detail items are left out of the
        /// selection.
        /// </summary>
        private void OnDetailsPaneContextMenu(Object sender, ContextMenuEventArgs args)
        {
            if (sender is ListView)
            {
                ListView detailsPane = sender as ListView;
                IList selections = detailsPane.SelectedItems;
                if (selections == null || selections.Count < 0)
                {
                    return;
                }

                ContextMenu menu = (sender as ListView).ContextMenu;
                List<DetailPaneViewItem> selection = new List<DetailPaneViewItem>(selections.Count);
                foreach (Object entry in selections)
                {
                    if (entry is DetailPaneViewItem)
                    {
                        DetailPaneViewItem item = entry as DetailPaneViewItem;
                        selection.Add(item);
                    }
                }

                Selection sel = Selection.Create(m_detailsPane, selection);
                // The contributed items are chosen from the selected detail rows and the data
                // model.
                ContributedMenuItem[] items = DetailPaneViewItemContextMenu.GetContributedContextMenu(menu, this, m_dataModel, selection);
                ContextMenuHelper.ContributeItemsToContextMenu(sel, items, menu);
                if (menu.HasItems)
                {
                    menu.IsEnabled = true;
                    menu.IsOpen = true;
                }
                args.Handled = true;
            }
        }

        /// <summary>
        /// Collapses each top-level tree item by passing it to
        /// ChangeSummaryUtil.ExpandCollapseNodes with false.
        /// </summary>
        internal void CollapseAll()
        {
            if (m_changeSummaryTreeView == null)
            {
                return;
            }

            foreach (ChangeSummaryTreeItem item in m_changeSummaryTreeView.Items)
            {
                ChangeSummaryUtil.ExpandCollapseNodes(item, false);
            }
        }

        /// <summary>
        /// Expands each top-level tree item through the same helper CollapseAll uses, passing true.
        /// </summary>
        internal void ExpandAll()
        {
            if (m_changeSummaryTreeView == null)
            {
                return;
            }

            foreach (ChangeSummaryTreeItem item in m_changeSummaryTreeView.Items)
            {
                ChangeSummaryUtil.ExpandCollapseNodes(item, true);
            }
        }

        /// <summary>
        /// Empties the bound details collection; a null collection is ignored.
        /// </summary>
        private void ClearDetailsPane()
        {
            if (m_dataModel.DetailsPaneItemsCollection != null)
            {
                m_dataModel.DetailsPaneItemsCollection.Clear();
            }
        }

        /// <summary>
        /// Flips the details pane. Hiding goes straight through; showing is first checked with
        /// CanShowDetailsPane.
        /// </summary>
        internal void ToggleDetailsPaneVisibility()
        {
            if (m_dataModel == null)
            {
                return;
            }

            if (m_dataModel.IsDetailsPaneVisible)
            {
                Diag.RTCTrace.Msg(TraceLevel.Verbose, "ChangeSummaryContentControl.ToggleDetailsPaneVisibility(): Visible; Hiding now");
                ShowDetailsPane(false);
            }
            else
            {
                if (this.CanShowDetailsPane())
                {
                    Diag.RTCTrace.Msg(TraceLevel.Verbose, "ChangeSummaryContentControl.ToggleDetailsPaneVisibility(): Hidden; Showing now");
                    this.ShowDetailsPane(true);
                }
                else
                {
                    Diag.RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryContentControl.ToggleDetailsPaneVisibility(): Hidden; Cannot show");
                }
            }
        }

        /// <summary>
        /// Shows or hides the details pane. The content is refreshed before the visibility flag
        /// flips, and only on a change from hidden to shown; a visible pane is already kept current
        /// by TreeViewItemSelectedCb. The tree view spans one grid row while the pane is shown and
        /// two while it is hidden.
        /// </summary>
        private void ShowDetailsPane(Boolean show)
        {
            if (m_dataModel == null)
            {
                return;
            }

            if (show && !IsDetailsPaneVisible())
            {
                UpdateChangeSetView();
            }

            m_dataModel.IsDetailsPaneVisible = show;
            if (show)
            {
                Grid.SetRowSpan(m_changeSummaryTreeView, 1);
            }
            else
            {
                Grid.SetRowSpan(m_changeSummaryTreeView, 2);
            }
        }

        private Boolean CanShowDetailsPane()
        {
            return true;
        }

        /// <summary>
        /// A null model counts as hidden.
        /// </summary>
        private Boolean IsDetailsPaneVisible()
        {
            return (m_dataModel != null ? m_dataModel.IsDetailsPaneVisible : false);
        }

        /// <summary>
        /// Refills the details pane for the current selection. Only item entries have details: one
        /// row per review entry. Their author data is fetched in the background, and the rows are
        /// added only when that fetch ends without cancellation or error. Any other selection, or a
        /// failed repository check, leaves the pane empty because it was cleared first.
        /// </summary>
        private void UpdateChangeSetView()
        {
            ChangeSummaryTreeItem selectedTreeItem = m_dataModel.Selection;
            m_dataModel.ClearDetailsPaneItemsCollection();
            if (selectedTreeItem != null)
            {
                Object selection = selectedTreeItem.Handle;
                if (selection is ChangeSummaryItemEntry)
                {
                    ChangeSummaryItemEntry changesReport = selection as ChangeSummaryItemEntry;
                    // The list is sized to the number of review entries, one row each.
                    List<DetailPaneViewItem> itemlist = new List<DetailPaneViewItem>(changesReport.ReviewEntries.Length);
                    foreach (ChangeSummaryReviewEntry reviewEntry in changesReport.ReviewEntries)
                    {
                        DetailPaneViewItem detailPaneItem = new DetailPaneViewItem(reviewEntry)
                        {
                            CreatorHandle = reviewEntry.ContributorHandle,
                            Comment = reviewEntry.Comment,
                            LastModifiedDate = reviewEntry.LastModifiedTimeStamp
                        };
                        itemlist.Add(detailPaneItem);
                    }

                    ITeamRepository repository = null;
                    if (!ChangeSummaryUtil.ValidateRepositoryConnection(this.Dispatcher, m_dataModel.RepositoryURI, out repository))
                    {
                        return;
                    }

                    // The author lookup reports progress through a status bar viewer rather than a
                    // dialog.
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, ChangeSummaryViewResources.FetchingContributorInformation));
                    runner.Run(delegate(object input, IProgressMonitor monitor)
                    {
                        // Step 1: Populate modifiedBy info for each of the items.
                        m_dataModel.PopulateAuthorInformation(repository, itemlist, monitor);
                        return null;
                    },
                    null,
                    delegate(object input, object result, bool isCancelled, Exception error)
                    {
                        if (!isCancelled && error == null)
                        {
                            // The converter is initialized with this item's review entries and the
                            // pane's background before any row is added.
                            DependencyGraphConverter.Instance.Initialize(changesReport.ReviewEntries, m_detailsPane.Background);
                            foreach (DetailPaneViewItem item in itemlist)
                            {
                                // Each comment is cut to a single line only after the author data
                                // is filled in, just before its row is added.
                                item.Comment = LabelUtil.TruncateToSingleLine(item.Comment);
                                m_dataModel.AddItemToDetailsPaneItemsCollection(item);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// A double-click on exactly one detail row opens that review entry in a compare editor
        /// through the command handler. Clicks outside a row, or with zero or several rows
        /// selected, are ignored.
        /// </summary>
        private void DetailsPaneListViewMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (sender is ListView)
            {                
                ListViewItem selectedItem = ChangeSummaryUtil.FindParentDetailedViewItem(e.OriginalSource as DependencyObject);
                if (selectedItem == null || selectedItem == null)
                {
                    return;
                }

                ListView detailView = sender as ListView;
                IList selection = detailView.SelectedItems;
                if (selection == null || selection.Count != 1)
                {
                    return;
                }

                if (selection[0] is DetailPaneViewItem)
                {
                    DetailPaneViewItem item = selection[0] as DetailPaneViewItem;
                    // The handler is tied to the details pane and run directly, with the list view
                    // as its argument.
                    OpenInCompareEditorCommandHandler openInCompareEditorCommandHandler = new OpenInCompareEditorCommandHandler(this.m_detailsPane, ChangeSummaryViewCommands.OpenInCompareEditorCommand, this.m_dataModel, item.ReviewEntry, this.m_dataModel.RepositoryURI);
                    openInCompareEditorCommandHandler.ExecuteCommandExplicitly(sender);
                }
            }

        }

        /// <summary>
        /// Enter counterpart of the double-click handler. Any Return press that does not exit early
        /// is marked handled, whether or not a compare editor opened; other keys pass through.
        /// </summary>
        private void DetailsPaneListViewKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return)
            {
                return;
            }

            if (sender is ListView)
            {
                ListViewItem selectedItem = ChangeSummaryUtil.FindParentDetailedViewItem(e.OriginalSource as DependencyObject);
                if (selectedItem == null)
                {
                    return;
                }

                ListView detailView = sender as ListView;
                IList selection = detailView.SelectedItems;
                if (selection == null || selection.Count != 1)
                {
                    return;
                }

                if (selection[0] is DetailPaneViewItem)
                {
                    DetailPaneViewItem item = selection[0] as DetailPaneViewItem;
                    if (item != null)
                    {
                        OpenInCompareEditorCommandHandler openInCompareEditorCommandHandler = new OpenInCompareEditorCommandHandler(this.m_detailsPane, ChangeSummaryViewCommands.OpenInCompareEditorCommand, this.m_dataModel, item.ReviewEntry, this.m_dataModel.RepositoryURI);
                        openInCompareEditorCommandHandler.ExecuteCommandExplicitly(sender);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Removes all toaster children and collapses the panel, without touching m_showingToaster.
        /// Removing the children also lets the reused messages be added again, since WPF refuses to
        /// add an element that is still a child of a panel.
        /// </summary>
        private void ClearToasterBarMessages()
        {
            this.m_ToasterPanel.Children.Clear();
            this.m_ToasterPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Appends the messages and shows the panel at 25 units of height per message, for example
        /// 75 for three. It does not clear first, so callers rely on an earlier
        /// ClearToasterBarMessages, which the tree rebuild performs. An empty list changes nothing.
        /// </summary>
        private void ShowToasterMessages(List<FrameworkElement> messages)
        {
            if (messages.Count > 0)
            {
                this.m_ToasterPanel.Height = 25 * messages.Count;
                foreach (FrameworkElement message in messages)
                {
                    this.m_ToasterPanel.Children.Add(message);
                }
                m_ToasterPanel.Visibility = Visibility.Visible;
                m_showingToaster = true;
            }
        }

        /// <summary>
        /// Clears and collapses the panel and resets m_showingToaster; this is the only place the
        /// flag goes back to false.
        /// </summary>
        private void HideToasterMessages()
        {
            ClearToasterBarMessages();
            this.m_ToasterPanel.Visibility = Visibility.Collapsed;
            m_showingToaster = false;
        }

        /// <summary>
        /// Warning for inaccessible components: a count of 1 uses the single text, and any other
        /// count uses the plural text formatted with the number.
        /// </summary>
        private FrameworkElement CreateToasterMessageForInaccessibleComponents(int count)
        {
            string message = (count == 1) ? ChangeSummaryViewResources.InaccessibleComponentsToasterMessage_Single :
                string.Format(ChangeSummaryViewResources.InaccessibleComponentsToasterMessage_Multiple, count);
            FrameworkElement textControl = CreateTextControl(message);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), textControl);
        }

        /// <summary>
        /// Sums InaccessibleCount over all component reports; for example, 2 and 3 give 5 and the
        /// plural text formatted with 5. Returns null for no reports or a total of zero or less, so
        /// the caller adds a toaster only when something was inaccessible.
        /// </summary>
        private FrameworkElement CreateAggregateToasterMessageForInaccessibleFiles(RestDTOs.ScmConsolidatedChangesComponentReport[] changesComponentReports)
        {
            if (changesComponentReports == null || changesComponentReports.Length == 0)
            {
                return null;
            }

            long totalInaccessibleCount = 0L;
            foreach (RestDTOs.ScmConsolidatedChangesComponentReport report in changesComponentReports)
            {
                totalInaccessibleCount += report.InaccessibleCount;
            }

            if (totalInaccessibleCount <= 0)
            {
                return null;
            }

            string message = (totalInaccessibleCount == 1) ? ChangeSummaryViewResources.InaccessibleFilesToasterMessage_Single :
                string.Format(ChangeSummaryViewResources.InaccessibleFilesToasterMessage_Multiple, totalInaccessibleCount);
            FrameworkElement textControl = CreateTextControl(message);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), textControl);
        }

        /// <summary>
        /// Warning about unresolved paths. Its link runs ChangeWorkspace, so path reports can be
        /// fetched for another workspace.
        /// </summary>
        private FrameworkElement CreateUnresolvedPathsToasterMessage()
        {
            Hyperlink messageLink = new Hyperlink();
            messageLink.Inlines.Add(ChangeSummaryViewResources.ClickHere_Text);
            messageLink.Click += new RoutedEventHandler(ChangeWorkspace);
            // The spaces added around the link keep it apart from the text on either side.
            FrameworkElement textControl = CreateTextControl(ChangeSummaryViewResources.UnresolvedPaths_Message + " ", messageLink,
                " " + ChangeSummaryViewResources.UnresolvedPaths_DifferentLocationMessage);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), textControl);
        }

        /// <summary>
        /// Paging warning for when paging is possible; its link reruns the computation with the
        /// complete report.
        /// </summary>
        private FrameworkElement CreateTooManyItemsToasterMessage_1()
        {
            Hyperlink messageLink = new Hyperlink();
            messageLink.Inlines.Add(ChangeSummaryViewResources.ClickHere_Text);
            messageLink.Click += new RoutedEventHandler(ShowAllChanges);
            FrameworkElement textControl = CreateTextControl(ChangeSummaryViewResources.ChangeSummaryView_PagingMessage + " ", messageLink,
                " " + ChangeSummaryViewResources.ChangeSummaryView_PagingMessage_Part2_1);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), textControl);
        }

        /// <summary>
        /// Paging warning for when paging is not possible; its link opens the change explorer for
        /// the same change sets.
        /// </summary>
        private FrameworkElement CreateTooManyItemsToasterMessage_2()
        {
            Hyperlink messageLink = new Hyperlink();
            messageLink.Inlines.Add(ChangeSummaryViewResources.ClickHere_Text);
            messageLink.Click += new RoutedEventHandler(OpenInChangeExplorer);
            FrameworkElement textControl = CreateTextControl(ChangeSummaryViewResources.ChangeSummaryView_PagingMessage + " ", messageLink,
                " " + ChangeSummaryViewResources.ChangeSummaryView_PagingMessage_Part2_2);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), textControl);
        }

        /// <summary>
        /// Lays out a toaster row as a two-column grid: the icon sits in an auto-width first
        /// column, and the text takes the remaining width in a star-sized second column. The text
        /// control's alignment, margin and column are set here, overwriting what it had.
        /// </summary>
        private FrameworkElement CreateToasterItem(ImageSource iconSource, FrameworkElement control)
        {
            Grid grid = new Grid()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Star) });
            grid.Margin = new Thickness(2);

            System.Windows.Controls.Image toasterIconControl = new System.Windows.Controls.Image();
            toasterIconControl.Source = iconSource;
            toasterIconControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            toasterIconControl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            toasterIconControl.Margin = new Thickness(5f, 0f, 0f, 0f);
            Grid.SetColumn(toasterIconControl, 0);
            grid.Children.Add(toasterIconControl);

            control.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            control.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            control.Margin = new Thickness(7, 0, 0, 0);
            Grid.SetColumn(control, 1);
            grid.Children.Add(control);

            return grid;
        }

        /// <summary>
        /// Plain single-string text block that wraps and trims with an ellipsis when it still does
        /// not fit. A call with one string argument binds to this overload rather than the params
        /// one.
        /// </summary>
        private FrameworkElement CreateTextControl(string message)
        {
            return new TextBlock()
            {
                Text = message,
                TextWrapping = System.Windows.TextWrapping.Wrap,
                TextTrimming = System.Windows.TextTrimming.CharacterEllipsis
            };
        }

        /// <summary>
        /// Builds a text block from mixed parts, in order: hyperlinks become inline links and
        /// anything else becomes a run of its ToString text. It returns null for no parts. The
        /// three parts passed by the link warnings give text, link, text, wrapped together.
        /// </summary>
        private FrameworkElement CreateTextControl(params object[] messageData)
        {
            if (messageData == null || messageData.Length <= 0)
            {
                return null;
            }

            TextBlock textBlock = new TextBlock();
            foreach (Object data in messageData)
            {
                if (data is Hyperlink)
                {
                    textBlock.Inlines.Add(data as Inline);
                }
                else
                {
                    textBlock.Inlines.Add(new Run(data.ToString()));
                }
            }
            textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
            textBlock.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
            return textBlock;
        }

    }
}
