/*
 * Static helpers that link SCM change sets and deliver flows with work item data. The two list
 * converters turn each PcWorkItemWrapper into one ChangeSetData or WorkItemData record, in input
 * order. GetOwnerProjectArea finds the project area that owns a stream: it reads the workspace
 * details through the filesystem client, then asks the process client. The three
 * AddWorkItemsToHistory overloads raise history events on WorkItemEventMediator; each item gets
 * its own try, so one failure is traced and the loop goes on. The deliver helpers decide whether
 * to prompt for work items, show the dialogs, and report a user cancel through an out flag.
 */
namespace com.ibm.team.scm.workitem.util
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Xml;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.common.wrappers;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.process;
    using com.ibm.team.process.client;
    using com.ibm.team.process.common;
    using com.ibm.team.process.ui.authentication;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.repository;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.workitem.data;
    using com.ibm.team.scm.workitem.operations;
    using com.ibm.team.scm.workitem.resources;
    using com.ibm.team.workitem.ui.dialogs.workitemselection;
    using com.ibm.team.workitem.ui.events;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.workitem.ui.wrappers;

    public class ScmWorkItemUtil
    {
        /// <summary>
        /// Each of these properties re-reads its string from ScmWorkItemLibraryResources on every
        /// access; nothing is cached here.
        /// </summary>
        public static string WorkItemsChangeSet_Menu => ScmWorkItemLibraryResources.WorkItemsChangeSet_Menu;

        public static string ErrorAssociateWorkItem => ScmWorkItemLibraryResources.ErrorAssociateWorkItem;

        public static string RemoveWorkItems => ScmWorkItemLibraryResources.RemoveWorkItems;

        public static string RemoveWorkItem => ScmWorkItemLibraryResources.RemoveWorkItem;

        public static string SelectWorkitems => ScmWorkItemLibraryResources.SelectWorkitems;

        public static string ErrorRemoveWorkItem => ScmWorkItemLibraryResources.ErrorRemoveWorkItem;

        /// <summary>
        /// Yields one ChangeSetData per wrapper, each holding a one-element work item list. Two
        /// wrappers with the same change set id therefore produce two separate entries, not one
        /// merged entry. A null list throws at wrapperList.Count.
        /// </summary>
        public static List<ChangeSetData> GetChangeSetDataList(List<PcWorkItemWrapper> wrapperList)
        {
            // Capacity is pre-sized because the output always has exactly one entry per input
            // wrapper.
            List<ChangeSetData> retVal = new List<ChangeSetData>(wrapperList.Count);

            foreach (PcWorkItemWrapper workItem in wrapperList)
            {
                WorkItemDataInChangeset wikInChangeset = new WorkItemDataInChangeset();
                wikInChangeset.Id = workItem.WorkItemSyncDTO.Id;
                wikInChangeset.Summary = workItem.WorkItemSyncDTO.Label;
                wikInChangeset.WorkItemItemId = workItem.WorkItemSyncDTO.WorkItemItemId;
                retVal.Add(new ChangeSetData(
                    workItem.RepositoryURL,
                    workItem.WorkspaceItemID,
                    workItem.ChangeSetWrapper.ChangeSetId,
                    new List<WorkItemDataInChangeset>() { wikInChangeset }
                ));
            }
            return retVal;
        }

        /// <summary>
        /// Same one-record-per-wrapper mapping as GetChangeSetDataList, but it keeps only the
        /// repository URL and the work item id, item id and label; the workspace and change set are
        /// dropped.
        /// </summary>
        public static List<WorkItemData> GetWorkItemDataList(List<PcWorkItemWrapper> wrapperList)
        {
            List<WorkItemData> retVal = new List<WorkItemData>(wrapperList.Count);

            foreach (PcWorkItemWrapper workItem in wrapperList)
            {
                retVal.Add(new WorkItemData(
                    workItem.RepositoryURL,
                    workItem.WorkItemSyncDTO.Id,
                    workItem.WorkItemSyncDTO.WorkItemItemId,
                    workItem.WorkItemSyncDTO.Label
                ));
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when the workspace is not a stream or has no owner. The monitor is split
        /// into 15 units: 4 for the workspace details, 5 for the team-area lookup and 5 for the
        /// fallback lookup.
        /// </summary>
        public static ProjectAreaWorkingCopy GetOwnerProjectArea(string repositoryUrl, String targetWorkspaceItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.OperationIsInProgress, 15);
            try
            {
                // Get the workspace
                ParmsGetWorkspace parms = new ParmsGetWorkspace();
                parms.includeFlowTargets = true;
                parms.workspace = new ParmsWorkspace();
                parms.workspace.repositoryUrl = repositoryUrl;
                parms.workspace.workspaceItemId = targetWorkspaceItemId;

                WorkspaceDetailsDTO srcWspaceDto = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repositoryUrl, targetWorkspaceItemId, false, false, new SubProgressMonitor(monitor, 4));

                // This is not a stream
                if (srcWspaceDto == null || srcWspaceDto.Owner == null || !srcWspaceDto.Stream)
                {
                    return null;
                }

                // Here starts the Scm/Pc stuff - decided to leave it here given that this is an SCM library
                ProgressMonitorUtil.CheckCancel(monitor);
                // The cancel check comes after the workspace read and before the process client
                // lookups, so a cancellation stops the work before any project area query.
                IProcessClient processClient = ProcessFactory.GetProcessClient();

                // Get the repository url - it might be from a proxy URL
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
                // The stream owner's item id is first treated as a team area, and the project area
                // that contains it is requested.
                ProjectAreaWorkingCopy progressArea = processClient.GetProjectAreaForTeamArea(repository, srcWspaceDto.Owner.ItemId, new SubProgressMonitor(monitor, 5));
                // When the team-area lookup gives nothing, the same owner item id is retried as a
                // project area UUID; if that also fails, null is returned.
                if (progressArea == null)
                {
                    // Trying to build the ProjectAreaDTO.
                    progressArea = processClient.GetProjectAreaByUUID(repository, srcWspaceDto.Owner.ItemId, new SubProgressMonitor(monitor, 5));
                }

                return progressArea;
            }
            finally
            {
                // Done runs in finally, so the monitor is closed on the early null return and when
                // a lookup throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Raises update-history events. It does nothing when repositoryURL is null or the
        /// connection check returns no repository. Each summary is handled in its own try: a
        /// summary whose ProjectArea is null throws at .DTO, and that failure is traced while the
        /// rest still go through.
        /// </summary>
        public static void AddWorkItemsToHistory(DependencyObject parent, List<WorkItemSummary> workItemList, string repositoryURL)
        {
            if (repositoryURL != null)
            {
                // Validate the repository is still connected
                ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(parent, repositoryURL);
                if (repository == null)
                {
                    return;
                }

                // A null or empty list raises no events, but the connection validation above has
                // still run.
                if (workItemList != null && workItemList.Count > 0)
                {
                    foreach (WorkItemSummary summary in workItemList)
                    {
                        try
                        {
                            WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(
                                repositoryURL,
                                summary.ItemId,
                                summary.Summary,
                                summary.Id,
                                repository);

                            wrapper.ProjectAreaItemId = summary.ProjectArea.DTO.ItemId;
                            wrapper.ProjectArea = summary.ProjectArea;
                            wrapper.OwnerItemId = summary.OwnerItemId;
                            wrapper.Type = summary.Type;
                            wrapper.State = summary.State;
                            wrapper.Resolution = summary.Resolution;
                            WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(wrapper, new EventArgs());
                        }
                        catch (Exception ex)
                        {
                            RTCTrace.Msg(TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises add-to-history events instead of update events. Summaries without a project area,
        /// or whose project area has no Parent, are skipped silently. The Parent is passed to the
        /// wrapper in place of the repository that the URL-based overload validates.
        /// </summary>
        public static void AddWorkItemsToHistory(IEnumerable<WorkItemSummary> workItemList)
        {
            if (workItemList != null)
            {
                foreach (WorkItemSummary summary in workItemList)
                {
                    try
                    {
                        if (summary.ProjectArea != null && summary.ProjectArea.Parent != null)
                        {
                            WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(
                                summary.ItemId,
                                summary.Summary,
                                summary.Id,
                                summary.ProjectArea.Parent);
                            WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wrapper, new EventArgs());
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards already-built wrappers unchanged; a failure raised by one event is traced and
        /// the next wrapper is still sent.
        /// </summary>
        public static void AddWorkItemsToHistory(IEnumerable<WorkItemHistoryWrapper> workItemHistoryWrappers)
        {
            if (workItemHistoryWrappers != null)
            {
                foreach (WorkItemHistoryWrapper wrapper in workItemHistoryWrappers)
                {
                    try
                    {
                        WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wrapper, new EventArgs());

                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "Error responding to AddWorkItemsToHistory" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the tag name of the document's root element, or an empty string for null or
        /// empty input. Non-element children such as an XML declaration or a comment fail the
        /// XmlElement cast and are skipped. For example, "&lt;abc a='1'/&gt;" gives "abc".
        /// Malformed XML throws from the InnerXml setter and is not caught here.
        /// </summary>
        public static string GetAdviceProblemId(string xmlData)
        {
            if (!string.IsNullOrEmpty(xmlData))
            {
                XmlDocument doc = new XmlDocument();
                doc.InnerXml = xmlData;
                foreach (var node in doc.ChildNodes)
                {
                    XmlElement xmlElement = node as XmlElement;
                    if (xmlElement != null && !string.IsNullOrEmpty(xmlElement.Name))
                    {
                        return xmlElement.Name;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the first entry's source repository is used for all outgoing change sets. A null
        /// first entry gives an empty array with cancelDeliver false. A null array or an empty
        /// array throws at the index.
        /// </summary>
        public static WorkItemSummary[] GetNewWorkItemsForAssociation(DependencyObject parent, OutgoingFileSyncInformation[] outgoingChangeSetInfo, DeliverWorkItemPreferences deliverWorkItemOptions, out bool cancelDeliver)
        {
            cancelDeliver = false;
            if (outgoingChangeSetInfo[0] != null)
            {
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(outgoingChangeSetInfo[0].sourceRepositoryURI);
                return GetNewWorkItemsForAssociation(parent, repository, deliverWorkItemOptions, out cancelDeliver);
            }
            return new List<WorkItemSummary>().ToArray();
        }

        /// <summary>
        /// When AskForWorkItems is false, a three-button prompt comes first: Yes opens the
        /// selection dialog, Cancel aborts, and No continues with nothing selected. When it is
        /// true, the selection dialog opens straight away. Afterwards, if nothing was chosen and
        /// AskForWorkItems is true, a second continue-or-cancel prompt appears. For example, if
        /// AskForWorkItems is false, the user picks Yes and then selects nothing, the result is an
        /// empty array with no second prompt.
        /// </summary>
        public static WorkItemSummary[] GetNewWorkItemsForAssociation(DependencyObject parent, ITeamRepository repository, DeliverWorkItemPreferences deliverWorkItemOptions, out bool cancelDeliver)
        {
            cancelDeliver = false;

            List<WorkItemSummary> workItems = new List<WorkItemSummary>();
            if (repository == null)
            {
                return workItems.ToArray();
            }

            bool associateWorkItemToDeliver = deliverWorkItemOptions.AskForWorkItems;

            if (!associateWorkItemToDeliver)
            {
                string[] buttonTitles = { ScmWorkItemLibraryResources.AssociateWorkItemButtonLabel, ScmWorkItemLibraryResources.ContinueWithoutWIButtonLabel, ScmWorkItemLibraryResources.CancelButtonLabel };
                BasicMessageDialog dialog = new BasicMessageDialog(parent, ScmWorkItemLibraryResources.Deliver, ScmWorkItemLibraryResources.Deliver_Not_Associate_Question, System.Drawing.SystemIcons.Question, BasicMessageDialog.Yes_No_Cancel, System.Windows.MessageBoxResult.Cancel, buttonTitles);
                WPFUtil.ShowModalDialog(dialog);

                MessageBoxResult res = dialog.Result;

                if (res == MessageBoxResult.Yes)
                {
                    associateWorkItemToDeliver = true;
                }
                else if (res == MessageBoxResult.Cancel)
                {
                    // User has clicked Cancel
                    cancelDeliver = true;
                    return workItems.ToArray();
                }
            }

            if (repository != null)
            {
                if (associateWorkItemToDeliver)
                {

                    workItems = WorkItemSelectionDialog.GetWorkItems(parent, repository);
                    // A null from the selection dialog is replaced with an empty list, so the
                    // Count check below is safe.
                    if (workItems == null)
                    {
                        workItems = new List<WorkItemSummary>();
                    }
                }
            }

            // This guard checks the preference, not what the user chose, so the confirmation only
            // appears when the preference itself asked for work items.
            if (workItems.Count == 0 && deliverWorkItemOptions.AskForWorkItems)
            {
                String[] buttonTitles = { ScmWorkItemLibraryResources.ContinueWithoutWIButtonLabel, ScmWorkItemLibraryResources.CancelButtonLabel };
                BasicMessageDialog dialog = new BasicMessageDialog(null, ScmWorkItemLibraryResources.Deliver, ScmWorkItemLibraryResources.Deliver_Not_Associate_Question, System.Drawing.SystemIcons.Question, BasicMessageDialog.OK_Cancel, System.Windows.MessageBoxResult.Cancel, buttonTitles);
                WPFUtil.ShowModalDialog(dialog);

                MessageBoxResult res = dialog.Result;
                if (res == MessageBoxResult.Cancel)
                {
                    cancelDeliver = true;
                }
            }

            return workItems.ToArray();
        }

        /// <summary>
        /// Returns true for a null array, or as soon as any entry has no pending work items. It
        /// returns false for an empty array. For example, entries [with items, without items] give
        /// true, breaking on the second entry.
        /// </summary>
        public static bool ShouldAskForNewWorkItems(OutgoingFileSyncInformation[] outgoingSyncInfos)
        {
            if (outgoingSyncInfos == null)
            {
                return true;
            }

            bool askForNewWorkItem = false;
            foreach (OutgoingFileSyncInformation outgoingSyncInfo in outgoingSyncInfos)
            {
                if (!HasWorkItems(outgoingSyncInfo))
                {
                    askForNewWorkItem = true;
                    break;
                }
            }

            return askForNewWorkItem;
        }

        /// <summary>
        /// True only when workItemInfos is non-null and has at least one element. A null argument
        /// throws here.
        /// </summary>
        public static bool HasWorkItems(OutgoingFileSyncInformation outgoingSyncInfo)
        {
            if (outgoingSyncInfo.workItemInfos == null)
            {
                //No work items associations at all
                return false;
            }

            if (outgoingSyncInfo.workItemInfos.Length > 0)
            {
                //We have at least one pending WI association
                return true;
            }

            return false;
        }
    }
}
