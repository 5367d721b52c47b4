/*
 * Offers an "associate work items" action on team advisor advice and, when the user picks it,
 * links chosen work items to the change set named in the advice data. The constructor subscribes a
 * static handler to the advisor mediator. Advice of type CHANGE, DELIVER or ENDWORK with the
 * wants-work-item tag set to true uses the current tag names, read through RSFParser. Advice with
 * the older problem id goes to the nested CompatibilityHandler, which reads attributes by walking
 * the XML. Both paths run the same chain: look up the repository by UUID in the background, show a
 * modal selection dialog, then add each chosen item in a second background run. One argument
 * object carries state from step to step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.handlers
{
    #region WorkItemChangeSetAdviseHandler
    public class WorkItemChangeSetAdviseHandler
    {
        #region Fields

        // Since we want to use changeset data to auto associate WIs, we have to find a unique
        // combination that contains repo-uuid, changeset-uuid, and workspace-uuid
        private const string WANTS_WI_KEY = "fWantsWorkitem";
        /// <summary>
        /// Tag names read from the advice XML through RSFParser. The wants key is checked in
        /// InterestedAdvise, and the other three are collected together by GetActionData.
        /// </summary>
        private const string REPOSITORY_UUID_KEY = "fRepositoryUuid";
        private const string CHANGEST_UUID_KEY = "fChangeSet";
        private const string WORKSPACE_UUID_KEY = "fWorkspace";
        /// <summary>
        /// Both paths compare against this value ignoring case, so "True" or "TRUE" also count.
        /// </summary>
        private const string TRUE = "true";
        #endregion


        #region Constructor
        /// <summary>
        /// The handler is static, so the subscription keeps no reference to this instance, and each
        /// construction adds one more subscription to the mediator's event.
        /// </summary>
        public WorkItemChangeSetAdviseHandler()
        {
            //
            // Subscribe to New Style advises super event
            //
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises += NewActionAdvises;
        }
        #endregion


        #region Events

        /// <summary>
        /// Only adds entries to e.ActionInfo; nothing is associated here. The added delegate runs
        /// later with the repository URI and the same XML. Current-style advice is tried first; the
        /// compatibility check runs only when that test fails. For example, a DELIVER advice whose
        /// fWantsWorkitem is "false" still goes on to the problem id check.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {
            if (InterestedAdvise(e.Data))
            {
                // The label comes from resources; AssociateWorkItem receives the advice XML again
                // when the user chooses the action.
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResourceUtil.AssociateWorkItems, new AdviseAction(AssociateWorkItem)));
            }
            else
            {
                //
                // check if compatibility adviser
                //
                string problemId = ScmWorkItemUtil.GetAdviceProblemId(e.Data);
                if (CompatibilityHandler.REQUIRE_WI_PROBLEM_ID.Equals(problemId)) // $NON-NLS-1$
                {
                    // Older versions of the client use the older SCM WI advisor, which uses
                    // change-set-uuid and repository-uuid instead.
                    IDictionary<String, String> actionData = CompatibilityHandler.GetActionData_30(e.Data);
                    String wantsWIValue;
                    // TryGetValue leaves the value null when the attribute is absent, and the
                    // IsNullOrEmpty test turns that into "no action". ToLower uses the current
                    // culture, unlike the invariant comparison in InterestedAdvise.
                    actionData.TryGetValue(CompatibilityHandler.WANTS_WI_KEY_30, out wantsWIValue);
                    if (!string.IsNullOrEmpty(wantsWIValue) && wantsWIValue.ToLower().Equals(TRUE))
                    {
                        e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResourceUtil.AssociateWorkItems, new AdviseAction(CompatibilityHandler.AssociateWorkItem_30)));
                    }
                }
            }
        }
        #endregion


        #region Private Methods

        private static bool InterestedAdvise(string xmlData)
        {
            AdviseType type = RSFParser.GetAdviseType(xmlData);
            // All three conditions must hold. A missing tag gives a null or non-matching value,
            // and Equals with a null argument returns false, so such advice is not handled by this
            // path.
            return (type == AdviseType.CHANGE || type == AdviseType.DELIVER || type == AdviseType.ENDWORK) && TRUE.Equals(RSFParser.GetValueByTag(xmlData, WANTS_WI_KEY), StringComparison.InvariantCultureIgnoreCase);
        }

        private static void AssociateWorkItem(string repoURI, string xmlData)
        {
            // The repository value is used as read, while the change set and workspace values
            // first pass through GetUUIDFromHandle.
            IDictionary<String, String> actionData = GetActionData(xmlData);
            String repositoryUuid;
            actionData.TryGetValue(REPOSITORY_UUID_KEY, out repositoryUuid);
            String changesetUuid;
            actionData.TryGetValue(CHANGEST_UUID_KEY, out changesetUuid);
            changesetUuid = RSFParser.GetUUIDFromHandle(changesetUuid);
            String workspaceUuid;
            actionData.TryGetValue(WORKSPACE_UUID_KEY, out workspaceUuid);
            workspaceUuid = RSFParser.GetUUIDFromHandle(workspaceUuid);
            // Only the repository and change set are required; an empty workspace is carried on
            // and passed unchanged to AddWorkItem.
            if (String.IsNullOrEmpty(repositoryUuid) || String.IsNullOrEmpty(changesetUuid))
            {
                return;
            }
            // ChangesetID and RepositoryUUID are fixed from here on; RepositoryURI and the work
            // item list are filled in later by FinishGetRepository.
            AddWIArgs args = new AddWIArgs(changesetUuid, repositoryUuid, workspaceUuid);

            // fetch repos by uuid since we need uri to show selection dialog, etc
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.FetchingRepositories);
            // The runner calls ExecuteGetRepository with a progress monitor and then hands its
            // result, cancel flag and any exception to FinishGetRepository.
            OperationRunner<AddWIArgs, TeamRepositoryDTO> runner = new OperationRunner<AddWIArgs, TeamRepositoryDTO>(progressViewer);
            runner.Run(ExecuteGetRepository, args, FinishGetRepository);
        }

        private static TeamRepositoryDTO ExecuteGetRepository(AddWIArgs argument, IProgressMonitor monitor)
        {
            // Two steps: the lookup gets a sub-monitor of 20 units, and Done in the finally block
            // closes the monitor on every exit, including the early null return.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 25);
            try
            {
                TeamRepositoryDTO repositoryDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(argument.RepositoryUUID, new SubProgressMonitor(monitor, 20));
                // A repository that is unknown or not logged in yields null, and
                // FinishGetRepository then returns without showing anything.
                if (repositoryDTO == null || !repositoryDTO.StateLoggedIn)
                {
                    return null;
                }
                monitor.Worked(20);
                return repositoryDTO;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Runs after the lookup. A null repository ends the chain silently. Otherwise it shows the
        /// selection dialog, stores the choice in the shared argument and starts the association
        /// run. Any exception from the dialog or the repository client is shown in an error dialog
        /// instead of propagating.
        /// </summary>
        private static void FinishGetRepository(AddWIArgs argument, TeamRepositoryDTO repoDTO, bool iscanceled, System.Exception exception)
        {
            if (argument == null || repoDTO == null)
            {
                return;
            }

            // The exception is shown, but the method does not return here; it goes on to the
            // selection dialog.
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }

            try
            {
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoDTO.RepositoryURI);
                List<WorkItemSummary> selection = null;

                // Use work item selection
                WorkItemSelectionDialog wiSelectionDialog = new WorkItemSelectionDialog(null, repo, true);
                WPFUtil.ShowModalDialog(wiSelectionDialog);
                // DialogResult is a nullable bool, so both cancel (false) and closing without a
                // result (null) leave the selection null.
                if (wiSelectionDialog.DialogResult == true)
                {
                    selection = wiSelectionDialog.GetResults();
                }

                // An empty or missing selection ends the chain here without starting the second
                // run.
                if (selection != null && selection.Count > 0)
                {
                    // These assignments must happen before runner.Run, because ExecuteAssociateWI
                    // reads the list and URI from this same object.
                    argument.WorkItemSummaryList = selection;
                    argument.RepositoryURI = repoDTO.RepositoryURI;
                    ScmWorkItemUtil.AddWorkItemsToHistory(null, selection, repoDTO.RepositoryURI);

                    // Same as AddWorkItemHandler, we can now associate the workitem with changeset
                    IProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssociateWorkItems);
                    OperationRunner<AddWIArgs, Boolean> runner = new OperationRunner<AddWIArgs, Boolean>(progressViewer);
                    runner.Run(ExecuteAssociateWI, argument, FinishAssociateWI);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, e);
            }
        }

        private static bool ExecuteAssociateWI(AddWIArgs argument, IProgressMonitor monitor)
        {
            // Guards against a run without a selection; it returns false before the monitor is
            // started, and FinishAssociateWI ignores the result.
            if (argument.WorkItemSummaryList == null || argument.WorkItemSummaryList.Count == 0)
            {
                return false;
            }
            // Each work item reports one unit of the 100, and the same monitor is passed into
            // AddWorkItem.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
            try
            {
                foreach (WorkItemSummary workItem in argument.WorkItemSummaryList)
                {
                    FilesystemWorkItemClient.DefaultInstance.AddWorkItem(argument.RepositoryURI, argument.WorkspaceID, argument.ChangesetID, workItem.ItemId, monitor);
                    monitor.Worked(1);
                    // Cancellation is checked only between items, so an item already being added
                    // finishes first. With three items and a cancel during the second, the second
                    // completes and the check runs before the third.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Only an exception is surfaced; the boolean result and the cancel flag are not used.
        /// </summary>
        private static void FinishAssociateWI(AddWIArgs argument, Boolean result, Boolean iscanceled, System.Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
            }
        }

        /// <summary>
        /// Returns the three current-style values keyed by their tag names. The callers read them
        /// with TryGetValue, so tags absent from the XML simply give null.
        /// </summary>
        private static IDictionary<String, String> GetActionData(string xmlData)
        {
            string[] keys = { WORKSPACE_UUID_KEY, CHANGEST_UUID_KEY, REPOSITORY_UUID_KEY };
            return RSFParser.GetValuesByTags(xmlData, keys);
        }

        #endregion

        // Older versions of the client use the older SCM WI advisor, which uses
        // change-set-uuid and repository-uuid instead.
        private static class CompatibilityHandler
        {
            /// <summary>
            /// Problem id that identifies older-style advice. The other constants are attribute
            /// names in that advice's XML and are looked up in the dictionary built by
            /// GetActionData_30.
            /// </summary>
            internal const String REQUIRE_WI_PROBLEM_ID = "require-workitem-problem";// $NON-NLS-1$
            internal const String WANTS_WI_KEY_30 = "wants-workitem";// $NON-NLS-1$
            internal const String REPOSITORY_UUID_KEY_30 = "repository-uuid";// $NON-NLS-1$
            internal const String CHANGEST_UUID_KEY_30 = "changeset-uuid";// $NON-NLS-1$
            internal const String WORKSPACE_UUID_KEY_30 = "source-workspace-uuid";// $NON-NLS-1$

            #region Private Methods

            /// <summary>
            /// Same flow as AssociateWorkItem but with the older attribute names. The change set
            /// and workspace values are used as read, without GetUUIDFromHandle.
            /// </summary>
            internal static void AssociateWorkItem_30(String repoURI, String xmlData)
            {
                IDictionary<String, String> actionData = GetActionData_30(xmlData);
                String repositoryUuid;
                actionData.TryGetValue(REPOSITORY_UUID_KEY_30, out repositoryUuid);
                String changesetUuid;
                actionData.TryGetValue(CHANGEST_UUID_KEY_30, out changesetUuid);
                String workspaceUuid;
                actionData.TryGetValue(WORKSPACE_UUID_KEY_30, out workspaceUuid);
                if (String.IsNullOrEmpty(repositoryUuid) || String.IsNullOrEmpty(changesetUuid))
                {
                    return;
                }
                AddWIArgs_30 args = new AddWIArgs_30(changesetUuid, repositoryUuid, workspaceUuid);

                // fetch repos by uuid since we need uri to show selection dialog, etc
                IProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.FetchingRepositories);
                OperationRunner<AddWIArgs_30, TeamRepositoryDTO> runner = new OperationRunner<AddWIArgs_30, TeamRepositoryDTO>(progressViewer);
                runner.Run(CompatibilityHandler.ExecuteGetRepository, args, CompatibilityHandler.FinishGetRepository);
            }

            /// <summary>
            /// Same repository lookup as the outer ExecuteGetRepository, typed for AddWIArgs_30 so
            /// the compatibility chain keeps its own argument object.
            /// </summary>
            private static TeamRepositoryDTO ExecuteGetRepository(AddWIArgs_30 argument, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.FetchingRepositories, 25);
                try
                {
                    TeamRepositoryDTO repositoryDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(argument.RepositoryUUID, new SubProgressMonitor(monitor, 20));
                    if (repositoryDTO == null || !repositoryDTO.StateLoggedIn)
                    {
                        return null;
                    }
                    monitor.Worked(20);
                    return repositoryDTO;
                }
                finally
                {
                    monitor.Done();
                }
            }

            /// <summary>
            /// Mirrors the outer FinishGetRepository: it stops on a null repository, shows the
            /// selection dialog, records the choice, stores it in the argument and then starts the
            /// association run.
            /// </summary>
            private static void FinishGetRepository(AddWIArgs_30 argument, TeamRepositoryDTO repoDTO, bool iscanceled, System.Exception exception)
            {
                if (argument == null || repoDTO == null)
                {
                    return;
                }

                if (exception != null)
                {
                    ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
                }

                try
                {
                    ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoDTO.RepositoryURI);
                    List<WorkItemSummary> selection = null;

                    // Use work item selection
                    WorkItemSelectionDialog wiSelectionDialog = new WorkItemSelectionDialog(null, repo, true);
                    WPFUtil.ShowModalDialog(wiSelectionDialog);
                    if (wiSelectionDialog.DialogResult == true)
                    {
                        selection = wiSelectionDialog.GetResults();
                    }

                    if (selection != null && selection.Count > 0)
                    {
                        argument.WorkItemSummaryList = selection;
                        argument.RepositoryURI = repoDTO.RepositoryURI;
                        ScmWorkItemUtil.AddWorkItemsToHistory(null, selection, repoDTO.RepositoryURI);

                        // Same as AddWorkItemHandler, we can now associate the workitem with changeset
                        IProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssociateWorkItems);
                        OperationRunner<AddWIArgs_30, Boolean> runner = new OperationRunner<AddWIArgs_30, Boolean>(progressViewer);
                        runner.Run(ExecuteAssociateWI, argument, FinishAssociateWI);
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, e);
                }
            }

            /// <summary>
            /// Adds each selected work item to the change set, one progress unit each, with
            /// cancellation checked after every item.
            /// </summary>
            private static bool ExecuteAssociateWI(AddWIArgs_30 argument, IProgressMonitor monitor)
            {
                if (argument.WorkItemSummaryList == null || argument.WorkItemSummaryList.Count == 0)
                {
                    return false;
                }
                monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
                try
                {
                    foreach (WorkItemSummary workItem in argument.WorkItemSummaryList)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(argument.RepositoryURI, argument.WorkspaceID, argument.ChangesetID, workItem.ItemId, monitor);
                        monitor.Worked(1);
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }
                    return true;
                }
                finally
                {
                    monitor.Done();
                }
            }

            private static void FinishAssociateWI(AddWIArgs_30 argument, Boolean result, Boolean iscanceled, System.Exception exception)
            {
                if (exception != null)
                {
                    ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResourceUtil.AssociateWorkItems, ScmWorkItemUtil.ErrorAssociateWorkItem, exception);
                }
            }

            /// <summary>
            /// Flattens every attribute of every element into one name-to-value map. Empty or null
            /// input gives an empty map. Malformed XML makes the InnerXml assignment throw
            /// XmlException, which this method does not catch.
            /// </summary>
            internal static IDictionary<String, String> GetActionData_30(String xmlData)
            {
                IDictionary<String, String> dict = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(xmlData))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // A null resolver stops XmlDocument from fetching external DTDs or entities
                    // while parsing.
                    doc.XmlResolver = null;
                    doc.InnerXml = xmlData;

                    // Need to dig down to find the last node that has the attributes that we want
                    foreach (var node in doc.ChildNodes)
                    {
                        System.Xml.XmlElement element = node as System.Xml.XmlElement;
                        if (element != null)
                        {
                            GetAllAttributes(element, dict);
                        }
                    }
                }
                return dict;
            }

            #endregion

            #region Recursive Methods

            /// <summary>
            /// Walks depth-first, recording an element's own attributes before visiting its
            /// children, so ancestors are recorded before descendants.
            /// </summary>
            private static void GetAllAttributes(System.Xml.XmlElement element, IDictionary<String, String> actionMap)
            {
                if (element.Attributes != null && element.Attributes.Count > 0)
                {
                    foreach (var attr in element.Attributes)
                    {
                        System.Xml.XmlNode node = attr as System.Xml.XmlNode;
                        if (node != null)
                        {
                            String name = node.Name;
                            String value = node.Value;
                            // The first occurrence of a name wins. If the root has
                            // repository-uuid="A" and a nested element has repository-uuid="B",
                            // the map keeps "A".
                            if (!actionMap.ContainsKey(name))
                            {
                                actionMap[name] = value;
                            }
                        }
                    }
                }
                foreach (var child in element.ChildNodes)
                {
                    System.Xml.XmlElement childElement = child as System.Xml.XmlElement;
                    if (childElement != null)
                    {
                        GetAllAttributes(childElement, actionMap);
                    }
                }
            }

            #endregion

            #region Inner Classes

            /// <summary>
            /// Carries one association request through both background runs of the compatibility
            /// path. The identifiers come from the constructor; RepositoryURI and
            /// WorkItemSummaryList are set in FinishGetRepository before ExecuteAssociateWI reads
            /// them.
            /// </summary>
            private class AddWIArgs_30
            {
                public String ChangesetID { get; private set; }
                public String RepositoryUUID { get; private set; }
                public String WorkspaceID { get; set; }
                public String RepositoryURI { get; set; }
                public List<WorkItemSummary> WorkItemSummaryList { get; set; }

                public AddWIArgs_30(String csId, String repoUUID, String workspaceId)
                {
                    ChangesetID = csId;
                    RepositoryUUID = repoUUID;
                    WorkspaceID = workspaceId;
                }
            }

            #endregion
        }

        #region Inner Classes
        /// <summary>
        /// Carries one association request through both runs of the current path. ChangesetID and
        /// RepositoryUUID are set once; the URI and the selected items are filled in after the
        /// repository lookup succeeds.
        /// </summary>
        private class AddWIArgs
        {
            public String ChangesetID { get; private set; }
            public String RepositoryUUID { get; private set; }
            public String WorkspaceID { get; set; }
            public String RepositoryURI { get; set; }
            public List<WorkItemSummary> WorkItemSummaryList { get; set; }

            public AddWIArgs(String csId, String repoUUID, String workspaceId)
            {
                ChangesetID = csId;
                RepositoryUUID = repoUUID;
                WorkspaceID = workspaceId;
            }

        }
        #endregion
    }
    #endregion
}
