/*
 * Finds, for one file, the nearest change set in the history view's current list that holds a
 * change to that file. The search walks outward from a given change set in one direction and stops
 * at a limiting index. For each change set entry, GetClosestChangeWithStateForVersionable builds a
 * request with CreateGetChangeSetParms, fetches that change set through the filesystem client, and
 * scans the reply with FindChangeForFile. CompareFileWithOtherOperation calls it when a selected
 * change set does not touch the file itself, and throws ChangeNotFoundException, declared here,
 * when nothing is found.
 */
using System;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.view;
using FilesystemClient = com.ibm.team.filesystem.client.FilesystemClient;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    class CompareFileUtil
    {
        /// <summary>
        /// Returns the first change to fileItem found while stepping from currentChangeSetId's
        /// entry toward limitingIndex, with the limit included, or null. searchUp steps toward
        /// lower indices. For example, a current index of 6 with a limit of 2 checks 5, 4, 3 and 2.
        /// Searching down from 2 with a limit of 6 checks 3 to 6, and stops early at the end of the
        /// list. A limit of -1 stops a downward search at once, but lets an upward one run down to
        /// index 0.
        /// </summary>
        public static ChangeSyncDTO GetClosestChangeWithStateForVersionable(HistoryView historyView, FileItemWrapper fileItem, 
            String currentChangeSetId, int limitingIndex, bool searchUp, IProgressMonitor monitor)
        {
            // This return happens before BeginWork, so the monitor is left untouched. The later
            // returns sit inside the try block, so they still reach Done.
            if(historyView == null || fileItem == null || currentChangeSetId == null)
            {
                return null;
            }

            monitor.BeginWork(ScmUIHistoryViewResources.FetchingVersionableStateForComparison, 10);

            try
            {
		       FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;

               // A change set that is not in the view's current list gives a negative index, and
               // the search ends with null.
               int index = historyView.GetHistoryIndex(currentChangeSetId);

               if(index < 0)
               {
                   return null;
               }

               var historyEntries = historyView.GetCurrentInput().HistoryEntries;

               int increment = searchUp ? -1 : 1;

               // Starting at the current index and working up skips the change set that last affected the versionable and jumps straight to earlier one.
               index = index + increment;

               while (!searchUp && index <= limitingIndex && index < historyEntries.Count() ||
                       searchUp && index >= limitingIndex && index >= 0)
               {
                   // Entries that do not wrap a change set are stepped over without a fetch.
                   if(historyEntries[index].Wrapper is ChangeSetWrapper)
                   {
                       ChangeSetWrapper changeSetWrapper = historyEntries[index].Wrapper as ChangeSetWrapper;

                       ParmsGetChangeSets getChangeSetParms = CreateGetChangeSetParms(fileItem, changeSetWrapper.ChangeSetId);

                       ChangeSetSyncDTO[] changeSetDTOs = filesystemClient.GetChangeSetDTOs(getChangeSetParms,
                               new SubProgressMonitor(monitor, 3));

                       // A reply is only searched when it holds exactly one change set, the one
                       // requested. Any other reply moves on to the next entry.
                       if(changeSetDTOs != null
                           && changeSetDTOs.Length == 1)
                       {
                           ChangeSyncDTO changeDTO = FindChangeForFile(changeSetDTOs[0], fileItem.FileItemId);

                           if(changeDTO != null)
                           {
                               return changeDTO;
                           }
                       }
                   }
                   index = index + increment;
               }
            }
            finally
            {
               monitor.Done();
            }

            return null;
        }

        private static ChangeSyncDTO FindChangeForFile(ChangeSetSyncDTO changeSet, string fileItemId)
        {
            if(changeSet.Changes == null)
            {
                return null;
            }

            foreach(ChangeFolderSyncDTO changeFolderDTO in changeSet.Changes)
            {
                if(changeFolderDTO.Changes != null)
                {
                    foreach(ChangeSyncDTO changeDTO in changeFolderDTO.Changes)
                    {
                        if(changeDTO.VersionableItemId == fileItemId)
                        {
                            return changeDTO;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Requests exactly one change set, resolved in the context of the file's workspace.
        /// Changes are included so that FindChangeForFile has change folders to scan.
        /// </summary>
        private static com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets CreateGetChangeSetParms(FileItemWrapper fileItem, string changeSetId)
        {
            String fileRepositoryUrl  = fileItem.RepositoryURL;

            com.ibm.team.filesystem.client.rest.parameters.ParmsContext context = new com.ibm.team.filesystem.client.rest.parameters.ParmsContext();
            context.repositoryUrl = fileRepositoryUrl;
            context.itemId        = fileItem.WorkspaceId;
            context.type          = "workspace";

            com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet parmsResolve = new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet();
            parmsResolve.context = context;
            parmsResolve.includeChanges = true;

            com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets();
            parms.changeSetItemIds = new String[]{ changeSetId };
            parms.repositoryUrl = fileRepositoryUrl;
            parms.settings = parmsResolve;

            return parms;

        }
    }

    /// <summary>
    /// Thrown by CompareFileWithOtherOperation when no change set within range holds a state for
    /// the file. CompareFileWithOtherHandler catches it and shows a "no difference" dialog instead
    /// of the usual error.
    /// </summary>
    class ChangeNotFoundException : Exception
    {
        public ChangeNotFoundException() : base()
        {

        }
    }
}
