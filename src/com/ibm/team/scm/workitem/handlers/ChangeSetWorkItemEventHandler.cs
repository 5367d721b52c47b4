/*
 * Handles text dropped onto a change set by turning each dropped line into a work item and
 * associating those work items with that change set. The constructor subscribes a static handler
 * to the shared mediator's drop event. On a drop, a blocking, cancellable runner under a progress
 * dialog reads the dropped Unicode text and splits it into lines. Each line must start with the
 * drop's repository URL, contain one of two marker strings and end in a numeric id; that work item
 * is then fetched. Any failing line aborts the whole batch. The completion callback queues either
 * an error report or the association onto the drop target's dispatcher.
 */
using System;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.events;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows.Threading;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.scm.workitem.handlers
{
    public class ChangeSetWorkItemEventHandler
    {
        /// <summary>
        /// A line passes the type check if it contains this text anywhere (ordinal,
        /// case-sensitive); the id is then taken from its last '/' segment.
        /// </summary>
        private static string WORKITEMTYPE = "com.ibm.team.workitem.WorkItem";
        /// <summary>
        /// A line passes the browser check if it contains this text; the id is then taken from its
        /// "id=" query pair.
        /// </summary>
        private static string WORKITEMACTION = "com.ibm.team.workitem.viewWorkItem";

        public ChangeSetWorkItemEventHandler()
        {
            // Each construction adds one more subscription of the same static method to the shared
            // mediator event, and each subscription handles the drop once.
            ChangeSetWorkItemEventMediator.DefaultInstance.PCExternalDropToChangesetEvent += PCExternalDropToChangesetEvent;
        }

        private static void PCExternalDropToChangesetEvent(object sender, PCExternalDropToChangesetArgs args)
        {
            // If the sender is not a DependencyObject, uiParent is null and the completion
            // callback dispatches nothing, so neither the error nor the association happens.
            DependencyObject uiParent = sender as DependencyObject;
            ProgressMonitorDialog pmdialog = new ProgressMonitorDialog(uiParent, ScmWorkItemLibraryResources.FetchWorkItemDetails);
            OperationRunner<Object, WorkItemWrapper[]> runner = new OperationRunner<object, WorkItemWrapper[]>(pmdialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                try
                {
                    // The budget is 100 units; each line reports 30 units plus a 70-unit
                    // sub-monitor, so a single line fills the whole budget.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.FetchWorkitemDetailsInProgress, 100);
                    // GetData returns null when the drop carries no Unicode text; that case and
                    // non-string data both raise the same read error.
                    object data = args.dataObj.GetData(DataFormats.UnicodeText);
                    if (data == null)
                    {
                        throw new Exception(ScmWorkItemLibraryResources.ClipBoardReadError);
                    }

                    string sdata = data as string;
                    if (sdata == null)
                    {
                        throw new Exception(ScmWorkItemLibraryResources.ClipBoardReadError);
                    }

                    // Empty entries are dropped, so "12\r\n\r\n34" gives two lines; text
                    // containing only line breaks gives an empty array, which is returned and
                    // associated as zero work items.
                    string[] segs = sdata.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    int n = segs.Length;
                    WorkItemWrapper[] workitems = new WorkItemWrapper[n];
                    for (int i = 0; i < n; i++)
                    {
                        string workItemURI = segs[i];
                        WorkItemURLType type;
                        bool valid = ValidateWorkItemURI(workItemURI, new ValidateParms() { repoURL = args.repoURL }, out type);
                        if (!valid)
                        {
                            // A single line that fails validation throws, so nothing is associated
                            // even when earlier lines were valid.
                            throw new Exception(ScmWorkItemLibraryResources.ScmWorkItemRepoURIMismatch);
                        }

                        string workItemId;
                        // The browser "id=" form is tried first, then the last path segment; both
                        // require an all-digit id.
                        bool parseSucc = ParseWorkItemURI(workItemURI, out workItemId);
                        if (!parseSucc || String.IsNullOrEmpty(workItemId))
                        {
                            throw new Exception(ScmWorkItemLibraryResources.InvalidWorkItemURI);
                        }

                        monitor.Worked(30);

                        //fetch workitem detail
                        ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(args.repoURL);
                        // The repository is looked up again for every line; the 70-unit
                        // sub-monitor covers the fetch of this one work item.
                        WorkItemWrapper workitem = WorkItemWrapperUtil.GetWorkItemWrapperById(repository, workItemId, new SubProgressMonitor(monitor, 70));
                        if (workitem == null)
                        {
                            // A null lookup result counts as a failure for the whole batch, like
                            // an invalid line.
                            throw new Exception(ScmWorkItemLibraryResources.ErrorFetchingWorkItem);
                        }
                        workitems[i] = workitem;
                    }

                    return workitems;
                }
                finally
                {
                    // Runs on both the return and every throw above, so the monitor is always
                    // closed.
                    monitor.Done();
                }

            },
            null,
            delegate(object nullObj, WorkItemWrapper[] wrappers, Boolean isCancelled, Exception e)
            {
                // A cancelled run shows nothing and associates nothing.
                if (isCancelled)
                {
                    return;
                }

                if (e != null)
                {
                    if (uiParent != null && uiParent.Dispatcher != null)
                    {
                        // The error is reported through the dispatcher that owns uiParent rather
                        // than from the thread running this callback.
                        uiParent.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                        {
                            ExceptionHandler.HandleException(ScmWorkItemLibraryResources.AssociatedWorkItems_Dialog_Title, ScmWorkItemLibraryResources.ErrorAssociateWorkItem, e);
                        }));
                    }
                    return;
                }

                //make sure dispatcher is on the UI thread to spawn a child modal window
                if (uiParent != null && uiParent.Dispatcher != null)
                {
                    uiParent.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
                    {
                        // The change set and workspace come from the drop arguments; the wrappers
                        // are in the same order as the dropped lines.
                        AssociateRemoveWorkItemUtility.AssociateWorkItemsWithProgress(args.repoURL, args.workspaceId, args.changeSetId, wrappers);
                    }));
                }
                
            });
        }

        //validate selected text is a url of a workitem with repo's uri prefix
        private static bool ValidateWorkItemURI(string uri, ValidateParms parms, out WorkItemURLType type)
        {
            // The out parameter is set to BROWSER before any check and is not changed by the
            // checks below.
            type = WorkItemURLType.BROWSER;
            if (String.IsNullOrEmpty(uri))
            {
                return false;
            }

            // Example: a line that begins with the repository URL and contains
            // "action=com.ibm.team.workitem.viewWorkItem&id=42" passes. StartsWith here is
            // culture-sensitive and case-sensitive.
            return uri.StartsWith(parms.repoURL) && (ValidateBrowserURI(uri) || ValidateWorkItemTypeURI(uri));
        }

        private static bool ValidateWorkItemTypeURI(string uri)
        {
            if (String.IsNullOrEmpty(uri))
            {
                return false;
            }

            if (uri.Contains(WORKITEMTYPE))
            {
                return true;
            }

            return false;
        }

        private static bool ValidateBrowserURI(string uri)
        {
            if (String.IsNullOrEmpty(uri))
            {
                return false;
            }

            if (uri.Contains(WORKITEMACTION))
            {
                return true;
            }

            return false;
        }

        //parse the ending workitem id 
        private static bool ParseWorkItemURI(string uri, out string workItemId)
        {
            // If the browser form fails, the second parse overwrites workItemId, so its value
            // always comes from the last parser tried.
            if (ParseBrowserURI(uri, out workItemId))
            {
                return true;
            }

            if (ParseWorkItemTypeURI(uri, out workItemId))
            {
                return true;
            }

            return false;
        }

        private static bool ParseBrowserURI(string uri, out string workItemId)
        {
            workItemId = String.Empty;
            // Example: "...viewWorkItem&id=42" splits into segments, one of which is "id=42".
            string[] segs = uri.Split(new char[] { '?', '&' });
            foreach (string seg in segs)
            {
                // Any segment beginning with "id" is considered, including names like "idx".
                if (!seg.StartsWith("id"))
                {
                    continue;
                }

                string[] pair = seg.Split(new char[] { '=' });
                // Skips "id" segments with no '=' or with more than one; the first segment with
                // exactly two parts decides the result, and later segments are not tried.
                if (pair == null || pair.Length != 2)
                {
                    continue;
                }

                workItemId = pair[1];
                return CheckWorkItemId(workItemId);
            }
            return false;
        }

        private static bool ParseWorkItemTypeURI(string uri, out string workItemId)
        {
            workItemId = String.Empty;
            // Example: ".../com.ibm.team.workitem.WorkItem/42" ends in "42"; a trailing '/' leaves
            // an empty last segment, which CheckWorkItemId rejects.
            string[] segs = uri.Split(new char[] { '/' });
            if (segs == null || segs.Length <= 0)
            {
                return false;
            }

            workItemId = segs[segs.Length - 1];
            return CheckWorkItemId(workItemId);
        }

        /// <summary>
        /// Rejects null and empty ids. Char.IsDigit accepts any Unicode decimal digit, not only
        /// ASCII 0 to 9.
        /// </summary>
        private static bool CheckWorkItemId(string workItemId)
        {
            if (String.IsNullOrEmpty(workItemId))
            {
                return false;
            }

            //every char should be numeric
            foreach (char c in workItemId)
            {
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Carries the repository URL into ValidateWorkItemURI as its only field.
    /// </summary>
    class ValidateParms
    {
        public string repoURL;
    }
}
