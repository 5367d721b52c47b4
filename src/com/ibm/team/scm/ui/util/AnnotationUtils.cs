/*
 * Produces line-by-line annotation (blame) data for one file item of a workspace or baseline.
 * BeginAnnotate queues the work on a non-blocking OperationRunner whose result goes to
 * OnRunCompleted; TestAnnotation runs the same work on the caller's thread. GetBlames first
 * resolves a local file path, preferring the sandbox copy and otherwise fetching the item's state.
 * It then asks the server for per-line change set IDs and, for local files, lets BlameCalculator
 * adjust them against the base content. Finally it resolves the IDs to change set details and
 * flattens each line into eight strings. ParmsAnnotation carries the state shared between these
 * steps, including a FilePath that GetBlames fills in when it starts out null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

using Microsoft.VisualStudio.Shell.Interop;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.annotation;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.annotations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Utilities helper method to use annotation feature
    /// </summary>
    public partial class AnnotationUtils
    {
        /// <summary>
        /// Stride of the flat result list: each annotated line adds exactly this many entries, in
        /// this order: line number, author, change set ID, formatted date, work item labels,
        /// comment, raw date, source text. So the 0-based entry k of 0-based line n sits at index n
        /// * 8 + k.
        /// </summary>
        private const int NUMBER_OF_PRINT_COLUMNS = 8;

        /// <summary>
        /// Created lazily by the Instance getter and reused for every later call.
        /// </summary>
        private static AnnotationUtils instance = null;
        private IVsWindowFrame previousFrame = null;
        private IAnnotationServiceProvider previousService = null;

        public static AnnotationUtils Instance
        {
            get
            {
                // The first access assigns a new object to the static field; every later access
                // returns that same object.
                return instance ?? (instance = new AnnotationUtils());
            }
        }

        /// <summary>
        /// Return the OS file path for the given file item.
        /// if the file is remote, the file path is computed by fetching remote file to a local folder
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="wrapper"></param>
        /// <param name="isRemote"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static string GetFilePath(ITeamRepository repository, FileItemWrapper wrapper, bool isRemote, IProgressMonitor monitor)
        {
            // The local branch still falls back to fetching the remote state when no sandbox copy
            // is found, so both branches can download content.
            if (!isRemote)
            {
                return GetPathForLocalFile(wrapper, monitor);
            }
            else
            {
                return GetPathForRemoteFile(repository, wrapper, monitor);
            }
        }

        /// <summary>
        /// Start annotation for the file.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="wrapper">file item wrapper</param>
        /// <param name="filePath">local file path</param>
        /// <param name="isRemoteFile">is remote file (not exists locally)</param>
        public void BeginAnnotate(DependencyObject parent, FileItemWrapper wrapper, string filePath, bool isRemoteFile, CommandHandler historyCommandHandler)
        {
            // A null wrapper is only traced; no background job starts and the caller gets no
            // signal.
            if ( wrapper == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Wrapper is null, can not proceed with annotation. FilePath: " + filePath);
                return;
            }

            // build annotation server context
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            // An unknown repository URL ends the request silently, without a trace message.
            if (repository == null)
            {
                return;
            }

            // run command in the backround using (OperationRunner) from WORKBENCH API
            ParmsAnnotation parms = new ParmsAnnotation()
            {
                Repository = repository,
                FilePath = filePath,
                IsRemoteFile = isRemoteFile,
                Wrapper = wrapper,
                Parent = parent,
                Command = historyCommandHandler
            };

            // Returns as soon as the job is queued; the blame lines reach OnRunCompleted, not this
            // method's caller.
            DoAnnotationInBackground(parms); 
        }

        /// <summary>
        /// Start annotation for the file.
        /// </summary>
        /// <param name="parms">input parameters of annotation</param>
        private void DoAnnotationInBackground(ParmsAnnotation parms)
        {
            // the class OperationRunner<T, R> provides an implementation of the operation runner 
            // framework to help kicking of the background job
            // progress monitor
            IProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.Annotating_File);
            // The type arguments tie the input to ParmsAnnotation and the result to the flat
            // string list that GetBlames returns.
            OperationRunner<ParmsAnnotation, IList<string>> runner = new OperationRunner<ParmsAnnotation, IList<string>>(viewer);
            // Non-blocking, so the calling thread continues while GetBlames reports progress
            // through the status bar viewer created with the current dispatcher.
            runner.IsBlocking = false;
            runner.Run(GetBlames, parms, OnRunCompleted);
        }

        /// <summary>
        /// Return annotation for the file.
        /// </summary>
        /// <param name="wrapper">file item wrapper</param>
        /// <param name="filePath">local file path</param>
        /// <param name="isRemoteFile">is remote file (not exists locally)</param>
        public bool TestAnnotation(FileItemWrapper wrapper, string filePath, bool isRemoteFile, IProgressMonitor monitor, out IList<string> result)
        {
            // Set first so that the early return for an unknown repository still leaves the out
            // parameter null.
            result = null;
            // build annotation server context
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
            if (repository == null)
            {
                return false;
            }
            // run command in the backround using (OperationRunner) from WORKBENCH API
            ParmsAnnotation parms = new ParmsAnnotation()
            {
                Repository = repository,
                FilePath = filePath,
                IsRemoteFile = isRemoteFile,
                Wrapper = wrapper
            };

            // Runs synchronously with the caller's monitor, and any exception from the blame steps
            // propagates. The method returns true even when the list is null, which
            // PrepareAnnotationData returns if the file path does not exist.
            result = GetBlames(parms, monitor);
            return true;
        }

        /// <summary>
        /// Picks the version to fetch through GetStateIdFromWrapper. The client then downloads that
        /// state of the item, located by context, component and item IDs, and returns the local
        /// path of the copy, named after wrapper.Name.
        /// </summary>
        private static string GetPathForRemoteFile(ITeamRepository repository, FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            // Getting StateId from the wrapper.
            string fileItemStateID = GetStateIdFromWrapper(wrapper);

            // return local path of remote file
            FilesystemClient client = FilesystemClient.DefaultInstance;
            return client.GetRemoteFile(repository, wrapper.ContextId, wrapper.ComponentId, wrapper.FileItemId, fileItemStateID, wrapper.Name, monitor);
        }

        /// <summary>
        /// Resolve OS path and check if local file exists
        /// </summary>
        /// <param name="wrapper">instance of FileItemWrapper</param>
        /// <returns>local OS path of file</returns>
        private static string GetPathForLocalFile(FileItemWrapper wrapper, IProgressMonitor monitor)
        {
            // Ten units of work: 5 for the sandbox lookup and 3 for OS path resolution. The remote
            // fallback receives the whole monitor rather than a sub-monitor.
            monitor.BeginWork(ScmUIResources.Annotating_File, 10);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                string cfa = GetCFA();
                // Looks up where the item with this ID is shared in the local sandbox for the
                // given workspace and component; a null result means no local copy is known.
                string path = client.FindShareableInSandbox(cfa, wrapper.RepositoryURL, wrapper.WorkspaceId, wrapper.ComponentId, wrapper.FileItemId, "file", new SubProgressMonitor(monitor, 5));
                string result;
                if (path != null)
                {
                    result = client.GetOSPath(cfa, path, new SubProgressMonitor(monitor, 3));
                    // An empty OS path is treated like a missing one, so the code falls through to
                    // the remote fetch.
                    if (!String.IsNullOrEmpty(result))
                    {
                        return result;
                    }
                }
                // If we don't have local copy - return remote file path
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                // Fallback when the item is not loaded locally; the repository is resolved again
                // from the wrapper URL.
                return GetPathForRemoteFile(repository, wrapper, monitor);
                
            }
            finally
            {
                // In finally so the monitor completes on both the local return, the remote return
                // and any exception.
                monitor.Done();
            }
        }

        /// <summary>
        /// Get ItemSyncDTOStateId from wrapper. Not availabe through public API.
        /// </summary>
        /// <param name="fileItemWrapper"></param>
        /// <returns></returns>

        private static string GetStateIdFromWrapper(FileItemWrapper fileItemWrapper)
        {
            // An explicit state ID on the wrapper wins over anything derived from the describing
            // DTO.
            if (fileItemWrapper.FileItemStateId != null)
            {
                return fileItemWrapper.FileItemStateId;
            }

            // Each case expects DescribingDTO to be the matching sync DTO type for that context
            // hint. The "as" cast yields null for any other type, and the member access that
            // follows then throws.
            switch (fileItemWrapper.ContextHint)
            {
                case WrapperContext.OUTGOING: var outgoingDTO = fileItemWrapper.DescribingDTO as LocalChangeSyncDTO; return outgoingDTO.TargetVersionableStateId;                               
                case WrapperContext.CONFLICT: var conflictDTO = fileItemWrapper.DescribingDTO as ConflictSyncDTO; return conflictDTO.ProposedContributorVersionableStateId;
                case WrapperContext.LOCAL_CONFLICT: var localConflictDTO = fileItemWrapper.DescribingDTO as LocalConflictSyncDTO; return localConflictDTO.ProposedContributorVersionableStateId;                     
                // For an added item only AfterStateId exists. Otherwise the last merge state is
                // used when present, else the after state. Example: AddType false, LastMergeState
                // null gives AfterStateId.
                case WrapperContext.INCOMING: var incomingDTO = fileItemWrapper.DescribingDTO as ChangeSyncDTO; return incomingDTO.AddType ? incomingDTO.AfterStateId : incomingDTO.LastMergeState ?? incomingDTO.AfterStateId;
                // BROWSE has no body and falls through, so browse and search results both read
                // AfterStateId.
                case WrapperContext.BROWSE : 
                case WrapperContext.SEARCH_RESULT : var browsingDTO = fileItemWrapper.DescribingDTO as ChangeSyncDTO; return browsingDTO.AfterStateId;
                // Any other context hint yields a null state ID, which is passed on unchanged to
                // the remote fetch.
                default: break;
            }
            return null;
        }

        /// <summary>
        /// Returns the path hint stored in the context's DTO; with no recognised hint it asks the
        /// sandbox for the share path. Null wrapper or any exception gives null.
        /// </summary>
        private static string GetRelativePathFromContext(FileItemWrapper wrapper)
        {
            if (wrapper == null)
            {
                return null;
            }
            try
            {
                switch (wrapper.ContextHint)
                {
                    case WrapperContext.OUTGOING: var outgoingDTO = wrapper.DescribingDTO as LocalChangeSyncDTO; return outgoingDTO.Path;                               
                    case WrapperContext.CONFLICT: var conflictDTO = wrapper.DescribingDTO as ConflictSyncDTO; return conflictDTO.PathHint;
                    case WrapperContext.LOCAL_CONFLICT: var localConflictDTO = wrapper.DescribingDTO as LocalConflictSyncDTO; return localConflictDTO.PathHint;
                    case WrapperContext.INCOMING: var incomingDTO = wrapper.DescribingDTO as ChangeSyncDTO; return incomingDTO.PathHint;
                    case WrapperContext.BROWSE:
                    case WrapperContext.SEARCH_RESULT: var browsingDTO = wrapper.DescribingDTO as ChangeSyncDTO; return browsingDTO.PathHint;
                    // using CFA data use wrapper.FileItemId
                    default:
                        FilesystemClient client = FilesystemClient.DefaultInstance;
                        // A NullProgressMonitor is used because this lookup has no caller monitor
                        // to report to.
                        return client.FindShareableInSandbox( GetCFA(), wrapper.RepositoryURL, wrapper.WorkspaceId, wrapper.ComponentId, wrapper.FileItemId, "file", new NullProgressMonitor());
                }
            }
            catch (Exception t)
            {
                // The exception is traced and swallowed; the method then returns null.
                RTCTrace.Msg(TraceLevel.Warning, "Annotation: Failed to get file path from Context " + t);
            }
            return null;
        }


        private static string GetCFA()
        {
            // Copy file area of the sync cache; both sandbox lookups in this class need it as
            // their first argument.
            return SyncCache.Instance.GetCopyFileArea();
        }

        /// <summary>
        /// Convert changeSetIDs to list of "printable" data. Print data includes:
        /// 1. Lines numbers
        /// 2. Committers names
        /// 3. ChangeSets id's
        /// 4. Change dates
        /// 5. Work Items id's
        /// 6. ChangeSets comments
        /// 7. Times
        /// 8. Source code
        /// </summary>
        /// <param name="parms">input parameters of annotation</param>
        /// <param name="monitor">background job monitor</param>
        /// <returns>printed changeSetIDs</returns>
        private IList<string> GetBlames(ParmsAnnotation parms, IProgressMonitor monitor)
        {
            // 100 units split as 20 path resolution, 30 server blame, 10 calculator, 30 change set
            // lookup and 10 formatting, which add up to 100. When FilePath is already set, the
            // first 20 units are never consumed.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.Annotating_File, 100);

            try
            {
                // The path is resolved only when the caller passed none. It is written back into
                // parms because InvokeBlameCalculator and PrepareAnnotationData read it from
                // there.
                if (parms.FilePath == null)
                {
                    string filepath = GetFilePath(parms.Repository, parms.Wrapper, parms.IsRemoteFile, new SubProgressMonitor(monitor, 20));
                    if (String.IsNullOrEmpty(filepath))
                    {
                        // The exception carries the wrapper's name so the failing file can be
                        // identified.
                        throw new InvalidPathException(parms.Wrapper.Name);
                    }
                    parms.FilePath = filepath;
                }

                // Making sure that either workspace id or baseline id is set.
                if (parms.BaselineItemId == null && parms.WorkspaceId == null)
                {
                    // Blame needs a context: a baseline ID or a workspace ID. Without either,
                    // annotation fails before any server call.
                    throw new InvalidContextException(ScmUIResources.AnnotateCmd_FailedToAnnotate);
                }

                // Crete parameters for GetBlame call.
                ParmsGetBlame blameArgs = new ParmsGetBlame()
                {
                    baselineItemId = parms.BaselineItemId,
                    workspaceItemId = parms.WorkspaceId,
                    componentItemId = parms.WorkspaceId != null ? parms.ComponentId : null,
                    fileItemId = parms.FileItemId
                };

                // The returned array is treated from here on as one change set ID per line,
                // indexed by line number; null and empty entries are handled later.
                string[] changeSetIDs = FilesystemClient.DefaultInstance.GetBlame(blameArgs, parms.Repository, new SubProgressMonitor(monitor, 30));
                // A cancellation check follows each stage so a cancelled run stops before the next
                // server call.
                ProgressMonitorUtil.CheckCancel(monitor);

                // For local files the server IDs may be realigned against the local content; for
                // remote files the same array comes back.
                string[] augmentedChangeSetIDs = InvokeBlameCalculator(parms, parms.Wrapper, changeSetIDs, new SubProgressMonitor(monitor, 10));
                ProgressMonitorUtil.CheckCancel(monitor);

                // Keeps the positions of the augmented array, so index i still describes line i +
                // 1.
                BlameItem[] blameItems = GetBlameItemsFromChangeSetIDs(parms.Repository, augmentedChangeSetIDs, new SubProgressMonitor(monitor, 30));
                ProgressMonitorUtil.CheckCancel(monitor);

                return PrepareAnnotationData(blameItems, parms, new SubProgressMonitor(monitor, 10));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Reconciles the server's per-line IDs with the current file content. The base text is the
        /// wrapper's remote state and the new text is the local file. Both strings go to
        /// BlameCalculator.processChange along with the IDs.
        /// </summary>
        private string[] InvokeBlameCalculator(ParmsAnnotation parms, FileItemWrapper wrapper, string[] changeSetIDs, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.Annotating_File, 10);
            try
            {
                // Without local content there is nothing to compare, so the server result is used
                // as is.
                if (parms.IsRemoteFile || String.IsNullOrEmpty(parms.FilePath))
                {
                    // RTCBlameAlgo can work only with locally available content of the file!
                    return changeSetIDs;
                }

                string newFilePath = parms.FilePath;

                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                // Downloads the state selected by GetStateIdFromWrapper as the base version for
                // the comparison.
                string baseContributionPath = GetPathForRemoteFile(repository, wrapper, monitor);

                string newContributionString = string.Empty;
                string baseContributionString = string.Empty;

                // A missing file leaves its text empty instead of failing, so the calculator still
                // runs.
                if (File.Exists(newFilePath))
                {
                    newContributionString = File.ReadAllText(newFilePath);
                }

                if (File.Exists(baseContributionPath))
                {
                    baseContributionString = File.ReadAllText(baseContributionPath);
                }

                BlameCalculator blameCalculator = new BlameCalculator();
                return blameCalculator.processChange(newContributionString, baseContributionString, changeSetIDs);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Exception in InvokeBlameCalculator: " + e);
                // The error is traced and rethrown with its stack intact; the finally block still
                // completes the monitor.
                throw;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Turns per-line change set IDs into per-line BlameItems with a single server request.
        /// Example: IDs ["a", "", null, "a", "z"], with "z" not returned by the server, give [item
        /// a, unknown, null, same item a, null].
        /// </summary>
        private BlameItem[] GetBlameItemsFromChangeSetIDs(ITeamRepository repository, ICollection<string> changeSetIDs, IProgressMonitor monitor)
        {
            // Prepare changesets IDs to be passed to server
            BlameItem[] blameItems = new BlameItem[changeSetIDs.Count];
            // The set removes duplicates, so each change set is requested once however many lines
            // it owns.
            HashSet<string> csIDsToResolve = new HashSet<string>(changeSetIDs);
            // Null and empty IDs are not real change sets and must not reach the server request.
            if (csIDsToResolve.Contains(null))
            {
                csIDsToResolve.Remove(null);
            }
            if (csIDsToResolve.Contains(string.Empty))
            {
                csIDsToResolve.Remove(string.Empty);
            }

            // Prepare request parameter
            ParmsResolveChangeSet settings = new ParmsResolveChangeSet()
            {
                context = null,
                includeFoldersInChangeLists = false,
                includeChanges = false
            };
            ParmsGetChangeSets reqParameters = new ParmsGetChangeSets()
            {
                changeSetItemIds = csIDsToResolve.ToArray(),
                repositoryUrl = repository.ConnectionInfo.RepositoryURI,
                settings = settings
            };

            ChangeSetSyncDTO[] changesetDtos = FilesystemClient.DefaultInstance.GetChangeSetDTOs(reqParameters, monitor);

            // Maps each returned change set ID to one shared BlameItem, so every line of the same
            // change set reuses the same object.
            Dictionary<string, BlameItem> changeSetID = new Dictionary<string, BlameItem>(changesetDtos.Length);
            foreach (ChangeSetSyncDTO csDto in changesetDtos)
            {
                changeSetID.Add(csDto.ChangeSetItemId, new BlameItem(csDto));
            }
            
            int idIndex = 0;
            // A single UnknownBlame instance serves every line whose ID is the empty string.
            BlameItem unknown = new UnknownBlame();
            foreach (string id in changeSetIDs)
            {
                // A null ID and an ID the server did not return both leave a null item, which
                // PrepareAnnotationData prints as empty columns with raw date "0".
                if (id == null)
                {
                    blameItems[idIndex] = null;
                    idIndex++;
                }
                else if (id.Equals(string.Empty))
                {
                    blameItems[idIndex] = unknown;
                    idIndex++;
                }
                else if (changeSetID.ContainsKey(id))
                {
                    blameItems[idIndex] = changeSetID[id];
                    idIndex++;
                }
                else
                {
                    blameItems[idIndex] = null;
                    idIndex++;
                }
            }

            return blameItems;
        }

        /// <summary>
        /// Read-only view of one change set for printing. The protected constructor leaves the DTO
        /// null; then every column is null except LastChangeDate, which is "0".
        /// </summary>
        private class BlameItem
        {
            private readonly ChangeSetSyncDTO blameChangeSet;

            public BlameItem(ChangeSetSyncDTO changeSetDto)
            {
                this.blameChangeSet = changeSetDto;
            }

            protected BlameItem()
            {
                
            }

            public virtual string AuthorContributorName
            {
                get
                {
                    return (blameChangeSet != null) ? blameChangeSet.AuthorContributorName : null;
                }
            }

            public virtual string ChangeSetItemId
            {
                get
                {
                    return (blameChangeSet != null) ? blameChangeSet.ChangeSetItemId : null;
                }
            }

            public virtual string LastChangeFormattedDate
            {
                get
                {
                    return (blameChangeSet != null) ? blameChangeSet.LastChangeFormattedDate : null;
                }
            }

            public virtual string LastChangeDate
            {
                get
                {
                    // The raw date is converted to text; without a DTO it is the string "0".
                    return (blameChangeSet != null) ? Convert.ToString(blameChangeSet.LastChangeDate) : Convert.ToString(0);
                }
            }

            public virtual string ChangeSetComment
            {
                get
                {
                    // Limits the comment to its first 100 characters. Example: a 250-character
                    // comment yields 100 characters; a 40-character one is returned whole.
                    return (blameChangeSet != null) ? blameChangeSet.ChangeSetComment.Substring(0, (blameChangeSet.ChangeSetComment.Length > 100) ? 100 : blameChangeSet.ChangeSetComment.Length) : null;
                }
            }

            public virtual string WorkItemIds
            {
                get
                {
                    return (blameChangeSet != null) ? GetWorkitemIDs(blameChangeSet) : null;
                }
            }
        }

        /// <summary>
        /// Marks lines whose ID was the empty string: every column, including the raw date, prints
        /// the same marker text.
        /// </summary>
        private class UnknownBlame : BlameItem
        {
            public override string AuthorContributorName
            {
                get
                {
                    return "unknown_changeset";
                }
            }

            public override string ChangeSetItemId
            {
                get
                {
                    return "unknown_changeset";
                }
            }

            public override string LastChangeFormattedDate
            {
                get
                {
                    return "unknown_changeset";
                }
            }

            public override string LastChangeDate
            {
                get
                {
                    return "unknown_changeset";
                }
            }

            public override string ChangeSetComment
            {
                get
                {
                    return "unknown_changeset";
                }
            }

            public override string WorkItemIds
            {
                get
                {
                    return "unknown_changeset";
                }
            }
        }

        /// <summary>
        /// Joins the labels of the change set's work items with newlines. Example: labels "12" and
        /// "34" give "12\n34". A null array and an empty array both give an empty string.
        /// </summary>
        private static string GetWorkitemIDs(ChangeSetSyncDTO changeSet)
        {
            WorkItemSyncDTO[] workItems = changeSet.WorkItems;
            if (workItems != null)
            {
                StringBuilder builder = new StringBuilder();
                int i = 0;
                foreach (WorkItemSyncDTO workItem in workItems)
                {
                    builder.Append(workItem.Label);
                    // Pre-increment compares the count of labels written so far with the length,
                    // so no newline follows the last label.
                    if (++i < workItems.Length)
                    {
                        builder.Append("\n");
                    }
                }
                return builder.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the flat list described by NUMBER_OF_PRINT_COLUMNS with one row per blame item.
        /// Source lines come from the file at parms.FilePath. If that file does not exist, the
        /// method returns null.
        /// </summary>
        private IList<string> PrepareAnnotationData(BlameItem[] blameItems, ParmsAnnotation parms, IProgressMonitor monitor)
        {
            try
            {
                string filePath = parms.FilePath;
                if (File.Exists(filePath))
                {
                    // read file content
                    StreamReader reader = new StreamReader(filePath);

                    int count = 0;
                    // Capacity is rows times columns, since each blame item adds exactly eight
                    // entries.
                    List<string> dataArray = new List<string>(blameItems.Length * NUMBER_OF_PRINT_COLUMNS);
                    // With no blame items an empty list is returned before the file is read.
                    if (blameItems.Length == 0)
                        return dataArray;

                    string[] lines = System.IO.File.ReadAllLines(filePath);

                    BlameItem item;
                    string line;

                    // store result in
                    for (; count < blameItems.Length; count++)
                    {
                        item = blameItems[count];
                        // Line numbers start at 1, while the item index starts at 0.
                        dataArray.Add(Convert.ToString(count + 1));
                        dataArray.Add(item != null ? item.AuthorContributorName : null);
                        dataArray.Add(item != null ? item.ChangeSetItemId : null);
                        dataArray.Add(item != null ? item.LastChangeFormattedDate : null);
                        dataArray.Add(item != null ? item.WorkItemIds : null);
                        dataArray.Add(item != null ? item.ChangeSetComment : null);
                        // A null item uses "0" here, matching the BlameItem default for a missing
                        // change set.
                        dataArray.Add(item != null ? item.LastChangeDate : Convert.ToString(0));
                        // When the blame array is longer than the file, the extra rows get null
                        // source text.
                        line = (count < lines.Length) ? lines[count] : null;
                        dataArray.Add(line);
                    }
                    reader.Close();
                    return dataArray;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "I/O error occurred while printing annotations: " + e);
                // Any failure is traced and rethrown as a plain Exception with the resource
                // message; the original is kept as the inner exception.
                throw new Exception(ScmUIResources.AnnotateCmd_IOReadError, e);
            }
            // Reached only when the file at parms.FilePath does not exist.
            return null;
        }
    }

    /// <summary>
    /// Carries one annotation request. The four ID properties read through Wrapper, so Wrapper must
    /// be set before they are used. FilePath may start null, and GetBlames fills it in.
    /// </summary>
    class ParmsAnnotation
    {
        public ITeamRepository Repository { get; set; }
        public string FilePath { get; set; }
        public string FileItemId
        {
            get
            {
                return Wrapper.FileItemId;
            }
        }
        
        public string WorkspaceId
        {
            get
            {
                return Wrapper.WorkspaceId;
            }
        }
        
        public string ComponentId
        {
            get
            {
                return Wrapper.ComponentId;
            }
        }
        
        public string BaselineItemId
        {
            get
            {
                return Wrapper.BaselineId;
            }
        }
        public FileItemWrapper Wrapper { get; set; }
        public bool IsRemoteFile { get; set; }
        /// <summary>
        /// Parent and Command are set only by BeginAnnotate; TestAnnotation leaves both null.
        /// </summary>
        public DependencyObject Parent { get; set; }
        public CommandHandler Command { get; set; }
    }
    
    /// <summary>
    /// The offending wrapper name is kept in Name; the base exception message is not set.
    /// </summary>
    class InvalidPathException : Exception
    {
        internal string Name { get; private set; }

        public InvalidPathException(String name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// Name holds whatever text is passed in; GetBlames passes the resource message for a failed
    /// annotation.
    /// </summary>
    class InvalidContextException : Exception
    {
        internal string Name { get; private set; }

        public InvalidContextException(String name)
        {
            this.Name = name;
        }
    }
}
