/*
 * Collects the choices made in a load wizard for a repository workspace, picks the wizard pages
 * from them, and then loads or tracks the workspace on disk. The constructor fixes the operation
 * and the load path. OnReturn asks the client load helper whether to go on, and may set
 * closeFileAreasAndSolution, which TrackWorkspace and LoadWorkspace later read. RunOperation sends
 * DO_NOT_LOAD and TRACK_STREAM to TrackWorkspace and every other option to LoadWorkspace.
 * RunCompleted then reports errors or remotely deleted content and notifies
 * FilesystemEventMediator. The derived Load As classes build TargetPath under LoadPath, and three
 * of them replace FoldersToLoad with a single entry built from a wrapper.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Web;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadWizardData : WizardData
    {
        /// <summary>
        /// Fixed at construction and passed unchanged to the workspace registry, FilesystemClient
        /// and the event mediator.
        /// </summary>
        private readonly ITeamRepository repository;
        private readonly string workspaceItemId;
        private readonly String[] initialComponentItemIds;
        /// <summary>
        /// Reset to false on every OnReturn and filled by reference from ContinueDisconnect; when
        /// true, the run first calls CloseFileAreasAndRelated with one unit of progress.
        /// </summary>
        public bool closeFileAreasAndSolution;
        public ITeamRepository Repository { get { return repository; } }
        public string WorkspaceItemId { get { return workspaceItemId; } }
        public String[] InitialComponentItemIds { get { return initialComponentItemIds; } }

        /// <summary>
        /// The aliases share underlying values, so any equality test or switch treats them as the
        /// option they equal: passing DetectChanges, OpenLocation or ALL_COMPONENTS behaves exactly
        /// like RELOAD_OUT_OF_SYNC, with automatic reload and the resync page.
        /// </summary>
        public enum LoadRepoOption
        {
            COMPONENT_LOAD,
            COMPONENT_ROOTS,
            DO_NOT_LOAD,
            RELOAD_OUT_OF_SYNC,
            LOAD_AS,
            TRACK_STREAM,
            LOAD_USING_LOADRULE,
            BROWSE_FOLDERS_LOAD,
            Default = COMPONENT_LOAD,
            DetectChanges = RELOAD_OUT_OF_SYNC, OpenLocation = RELOAD_OUT_OF_SYNC,
            ALL_COMPONENTS = RELOAD_OUT_OF_SYNC, USE_EXISTING = COMPONENT_LOAD,
        };

        //Class properties
        public LoadRepoOption LoadOperation
        {
            get;set;
        }
        public String LoadPath
        {
            get;set;
        }
        public String LocalLoadRuleFile
        {
            get;set;
        }
        public String RemoteLoadRuleFile
        {
            get;set;
        }
        public bool UseRemoteLoadRule
        {
            get;set;
        }
        public String LoadRuleFileContent
        {
            get;set;
        }
        public String LoadRuleFileItemId
        {
            get;set;
        }
        public String LoadRuleComponentId
        {
            get;set;
        }
        public virtual FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get;set;
        }
        public String RelativePath
        {
            get;set;
        }
        public virtual String TargetPath
        {
            get;set;
        }

        public virtual string Title { get; private set; }
        public virtual string SubTitle { get; private set; }

        /// <summary>
        /// Stays null until clearLoadProblems or validation sets it, so each reader here checks for
        /// null before Count.
        /// </summary>
        public List<LoadProblem> loadProblems
        {
            get;set;
        }
        public DependencyObject callingParent
        {
            get;set;
        }
        public bool AutomaticReload
        {
            get;set;
        }
        public bool CanContinueLoadAfterPrompt
        {
            get;set;
        }


        public bool MultipleSandboxCheckRequired
        {
            get;set;
        }

        /// <summary>
        /// Item ids that RemoveFolders indexes into; the indices passed to RemoveFolders refer to
        /// positions in this list.
        /// </summary>
        public List<string> FoldersWithCollisions
        {
            get;set;
        }
        public bool PreserveLocalChanges
        {
            get;set;
        }
        public bool PreserveFileTimestamps
        {
            get;set;
        }
        public string SandboxSubfolder
        {
            get;set;
        }

        /// <summary>
        /// Passes a null load path, so the other constructor falls back to the helper's default
        /// load path.
        /// </summary>
        public LoadWizardData(DependencyObject parent, ITeamRepository repo, string workspaceItemId, string[] initialComponentItemIds, LoadRepoOption RepoOption)
            : this(parent, repo, workspaceItemId, initialComponentItemIds, null, RepoOption)
        {
        }

        public LoadWizardData(DependencyObject parent, ITeamRepository repo, string workspaceItemId, string[] initialComponentItemIds, String loadPath, LoadRepoOption RepoOption)
            : base(parent, SCMUILibraryResources.LoadWizardData_wizard_title)
        {
            this.repository= repo;
            this.workspaceItemId= workspaceItemId;
            this.initialComponentItemIds= initialComponentItemIds;
            // PreserveLocalChanges ends up true in both branches; only AutomaticReload depends on
            // the option, and it is true only for RELOAD_OUT_OF_SYNC or one of its aliases.
            LoadOperation= RepoOption;
            // reloading out of sync components is done automatically
            if (LoadOperation != LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                AutomaticReload = false;
                PreserveLocalChanges = true;
            }
            else
            {
                AutomaticReload = true;
                PreserveLocalChanges = true;
            }

            // Both null and empty count as missing, and the client load helper's current load path
            // is used instead.
            if ( !String.IsNullOrEmpty(loadPath) )
            {
                LoadPath = loadPath;
            }
            else
            {
                LoadPath = ScmClientUIEnvironment.CurrentClientLoadHelper.GetLoadPath();
            }

        }

        //OnReturn() defines what happens after the wizard returns
        public override void OnReturn(object sender, WizardReturnEventArgs e)
        {
            DependencyObject parent = sender as DependencyObject;

            // Cleared first so that a flag left over from an earlier return cannot close file
            // areas unless ContinueDisconnect sets it again.
            closeFileAreasAndSolution =false;

            if (e.Result == WizardResult.OK)
            {
                // When the helper declines, the method returns before base.OnReturn, so that
                // return is not passed on to the base wizard.
                bool shouldContinueWithLoad = ScmClientUIEnvironment.CurrentClientLoadHelper.ContinueDisconnect(parent, DialogTitle, LoadPath, ref closeFileAreasAndSolution);

                if (!shouldContinueWithLoad)
                {
                    return;
                }

                HandleLoadOptionsOnReturn(sender, parent);
            }

            base.OnReturn(sender, e);
        }

        /// <summary>
        /// Acts only for RELOAD_OUT_OF_SYNC; for every other option it does nothing and OnReturn
        /// goes on to the base call.
        /// </summary>
        protected void HandleLoadOptionsOnReturn(object sender, DependencyObject parent)
        {
            //Handle out of sync scenario
            if (LoadOperation == LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                ValidateLoad(parent);

                // Reports a Canceled result to the base wizard when the resync page is the sender
                // or validation left any load problem; OnReturn still calls base.OnReturn with the
                // original arguments afterwards.
                if (parent is LoadRepositoryWorkspaceResyncPageFn2 || (loadProblems != null && loadProblems.Count > 0))
                {
                    base.OnReturn(sender, new WizardReturnEventArgs(WizardResult.Canceled, this));
                }
            }

        }

        /// <summary>
        /// Keeps only the collision ids chosen by indicesToRemove and drops them from every
        /// component entry in FoldersToLoad. Collision ids that are not chosen stay loaded.
        /// </summary>
        public void RemoveFolders(List<int> indicesToRemove)
        {
            if (FoldersToLoad == null || FoldersToLoad.Length == 0)
            {
                return;
            }

            // Any null FoldersToLoad or empty selection leaves FoldersToLoad exactly as it was.
            if (indicesToRemove.Count == 0)
            {
                // signal that there have been no changes in this set
                return;
            }
            List<FilesystemClient.FoldersInComponent> newFoldersToLoad = new List<FilesystemClient.FoldersInComponent>();
            // If every collision index was chosen and every folder to load is a collision, nothing
            // is left to load, so the whole set is replaced with an empty array. This relies on
            // indicesToRemove holding distinct indices into FoldersWithCollisions.
            if (indicesToRemove.Count == FoldersWithCollisions.Count
                && FoldersToLoad.All(f => f.FolderItemIds == null || f.FolderItemIds.All(FoldersWithCollisions.Contains)))
            {
                //we know we don't have anymore folders to load
                FoldersToLoad = newFoldersToLoad.ToArray();
                return;
            }

            // removed counts deletions already made from idsToRemove, so that i - removed is
            // position i of FoldersWithCollisions in the shrinking copy.
            int removeItr = 0;
            int removed = 0;

            //find the overall list of item ids to remove
            List<string> idsToRemove = new List<string>(FoldersWithCollisions);
            // Indices must be ascending, because they are matched in order. Example: collisions
            // [a,b,c,d] and indices [1,3] remove a (i=0), keep b, remove c, keep d, which leaves
            // [b,d]. Unsorted [3,1] would keep only d.
            for (int i = 0; i < FoldersWithCollisions.Count; i++)
            {
                // Once every chosen index is matched, every remaining collision id is dropped from
                // the removal set.
                if (removeItr >= indicesToRemove.Count)
                {
                    //simply remove all of the rest
                    idsToRemove.RemoveAt(i - removed);
                    removed++;
                }
                else if (i == indicesToRemove[removeItr])
                {
                    // skip removing, and increment the checking index
                    removeItr++;
                }
                else
                {
                    //remove the folder
                    idsToRemove.RemoveAt(i - removed);
                    removed++;
                }
            }


            List<FilesystemClient.FoldersInComponent> newList = new List<FilesystemClient.FoldersInComponent>();
            //cycle over each folder in the list, if it is one of the to remove drop them
            foreach (FilesystemClient.FoldersInComponent foldersMatch in FoldersToLoad)
            {
                // Collects the ids of this entry that survive, keeping their original order.
                List<string> timeToAddBack = new List<string>();
                int count = foldersMatch.FolderItemIds.Length;

                foreach (string minProb in foldersMatch.FolderItemIds)
                {
                    if (!idsToRemove.Contains(minProb))
                    {
                        timeToAddBack.Add(minProb);
                    }
                }

                //reconnstruct
                if (count != timeToAddBack.Count)
                {
                    // A changed entry is rebuilt with the same component id and may end up with no
                    // folder ids; it is kept in the list rather than dropped.
                    FilesystemClient.FoldersInComponent newElement = new FilesystemClient.FoldersInComponent(foldersMatch.ComponentItemId, timeToAddBack.ToArray());
                    //might be empty
                    newList.Add(newElement);
                }
                else
                {
                    //no change
                    newList.Add(foldersMatch);
                }
            }

            FoldersToLoad = newList.ToArray();
        }

        /// <summary>
        /// Returns whatever the client load helper's VaildateLoad returns for this data;
        /// populateDiscords ignores this value and reads loadProblems afterwards.
        /// </summary>
        public Nullable<bool> ValidateLoad(DependencyObject parent)
        {
            return ScmClientUIEnvironment.CurrentClientLoadHelper.VaildateLoad(parent, this);
        }

        /// <summary>
        /// Returns the LoadResultDTO from LoadWorkspace, or null after tracking, and RunCompleted
        /// checks for that type.
        /// </summary>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            if (LoadOperation==LoadRepoOption.DO_NOT_LOAD || LoadOperation == LoadRepoOption.TRACK_STREAM)
            {
                TrackWorkspace(monitor);
            }
            else
            {
                return LoadWorkspace(monitor);
            }

            return null;
        }

        /// <summary>
        /// Makes LoadPath the current copy file area and activates the workspace there without
        /// loading content, then tells the event mediator that the workspace is tracked.
        /// </summary>
        private void TrackWorkspace(IProgressMonitor monitor) {
            String destination = LoadPath;

            String operationName = LoadOperation == LoadRepoOption.DO_NOT_LOAD ? SCMUILibraryResources.LoadWizardData_operation_tracking_workspace
                    : SCMUILibraryResources.LoadWizardData_operation_tracking_stream;

            // Only an exactly empty path is rejected, and that happens before any progress starts.
            if (destination == String.Empty)
	    {
                throw new Exception(SCMUILibraryResources.LoadWizardData_error_destination_not_defined);
	    }

            // The six units are one for closing file areas, one for the directory, two for the
            // sync cache and two for activation.
            monitor = ProgressMonitorUtil.BeginWork(monitor, operationName, 6);

            try
            {
                if (closeFileAreasAndSolution)
                {
                    ScmClientUIEnvironment.CurrentClientLoadHelper.CloseFileAreasAndRelated(new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    monitor.Worked(1);
                }

                //create the directory if needed
                if (!Directory.Exists(destination))
                {
                    Directory.CreateDirectory(destination);
                }

                monitor.Worked(1);

                // The sandbox must become the current copy file area before Activate registers the
                // workspace in it.
                SyncCache.Instance.SetCurrentCopyFileArea(destination, new SubProgressMonitor(monitor, 2));

                FilesystemClient.DefaultInstance.Activate(destination, repository, workspaceItemId, new SubProgressMonitor(monitor, 2));
                // Fires only after Activate returns without throwing; monitor.Done in finally runs
                // either way.
                FilesystemEventMediator.DefaultInstance.OnTrackWorkspace(this, repository.ConnectionInfo.RepositoryURI, destination, workspaceItemId);
            }
            finally
	    {
                monitor.Done();
            }
            return;
        }

        /// <summary>
        /// Prepares the sandbox and loads either by load rule or by FoldersToLoad, returning the
        /// server's load result to RunCompleted.
        /// </summary>
        private LoadResultDTO LoadWorkspace(IProgressMonitor monitor) 
        {
            String path = LoadPath;

            if (path == String.Empty)
	    {
                throw new Exception(SCMUILibraryResources.LoadWizardData_error_destination_not_defined);
	    }

            // Nine units cover the full path: close 1, directory 1, components 1, sync cache 2,
            // subfolder update 2, load 2. The load-rule path and an unregistered workspace use
            // fewer, and Done in finally completes the rest.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SCMUILibraryResources.LoadWizardData_operation_loading_workspace, path), 9);

            try
            {
                if (closeFileAreasAndSolution)
                {
                    ScmClientUIEnvironment.CurrentClientLoadHelper.CloseFileAreasAndRelated(new SubProgressMonitor(monitor, 1));
                }
                else
                {
                    monitor.Worked(1);
                }

                //create the directory if needed
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                monitor.Worked(1);

                // The components are refreshed only when the registry already knows this
                // workspace; otherwise that unit of work is skipped.
                WorkspaceWorkingCopy wc = WorkspaceRegistry.DefaultInstance.GetWorkspace(repository.ConnectionInfo.RepositoryURI, workspaceItemId);
                if (wc != null) {
                    WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(wc, true, new SubProgressMonitor(monitor, 1));
                }
                SyncCache.Instance.SetCurrentCopyFileArea(path, new SubProgressMonitor(monitor, 2));

                // The load-rule branch passes only the load rule settings; FoldersToLoad,
                // PreserveLocalChanges, PreserveFileTimestamps and SandboxSubfolder are not sent
                // on this path.
                if (LoadOperation == LoadRepoOption.LOAD_USING_LOADRULE) {
                    return FilesystemClient.DefaultInstance.LoadWorkspace(path, repository, workspaceItemId, UseRemoteLoadRule, LocalLoadRuleFile, LoadRuleFileContent, LoadRuleComponentId, LoadRuleFileItemId, new SubProgressMonitor(monitor, 2));
                }
                else {

                    // A failure to save the subfolder is only traced, and the load below still
                    // runs.
                    try
                    {
                        //Update the subfolder with the default value to save the lastInput that the user has typed
                        ParmsWorkspaceSandboxSubfolder parms = new ParmsWorkspaceSandboxSubfolder()
                        {
                            workspace = new ParmsWorkspace()
                            {
                                repositoryUrl = Repository.ConnectionInfo.RepositoryURI,
                                workspaceItemId = WorkspaceItemId
                            },
                            subfolder = SandboxSubfolder
                        };
                        FilesystemClient.DefaultInstance.UpdateWorkspaceSandboxSubfolder(parms, new SubProgressMonitor(monitor, 2));
                    }
                    catch (Exception e)
                    {

                        RTCTrace.Exception(e);
                    }

                    // FoldersToLoad is read through the virtual property, so the Load As
                    // subclasses send their single generated entry here.
                    return FilesystemClient.DefaultInstance.LoadWorkspace(path, repository, workspaceItemId, FoldersToLoad, PreserveLocalChanges, PreserveFileTimestamps, SandboxSubfolder, new SubProgressMonitor(monitor, 2));
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// On success or on a failure without detail messages, it ends by notifying
        /// FilesystemEventMediator of the current sandbox. It returns early, without that
        /// notification and without base handling, when a repository error carries detail messages.
        /// </summary>
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            if (isCancelled || (error != null))
            {
                // Check to see if this is a JSON error
                if (error is TeamRepositoryException)
                {
                    TeamRepositoryException teamRepoError = error as TeamRepositoryException;

                    // ErrorStatusData that is not a JSONObject becomes null and yields no details,
                    // so the base error display is used.
                    List<String> errorDetails = ParseExceptionForDetails(teamRepoError.ErrorStatusData as JSONObject);

                    // A null or empty detail list means no usable messages, so the generic path
                    // below handles the error.
                    if (errorDetails != null && errorDetails.Count > 0)
                    {
                        // Handle The Error And Return 
                        DetailedMultipleMessageDialog dialog = new DetailedMultipleMessageDialog(Parent, DialogTitle, error.Message, errorDetails.ToArray(), System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK_Cancel, MessageBoxResult.OK);
                        WPFUtil.ShowModalDialog(dialog);

                        return;
                    }
                }

                // Else display the original error message
                base.RunCompleted(arg, result, isCancelled, error);
                FilesystemEventMediator.DefaultInstance.OnElementsLoadedUnloaded(this, FilesystemClient.DefaultInstance.CurrentSandbox);
            }
            else
            {
                // Tracking returns null, so no dilemma check happens for DO_NOT_LOAD or
                // TRACK_STREAM.
                if (result != null && result is LoadResultDTO)
                {
                    LoadResultDTO loadResult = result as LoadResultDTO;
                    if (loadResult.SandboxUpdateDilemma != null)
                    {
                        SandboxUpdateDilemmaDTO dilemma = loadResult.SandboxUpdateDilemma;
                        if (dilemma.DeletedContentShareables != null)
                        {
                            if (dilemma.DeletedContentShareables.Length > 0) //display the warning message if user interruped the load operation and shareables were deleted remotely
                            {
                                DisplayDeletedContentWarningMessage(dilemma.DeletedContentShareables);
                            }
                        }
                    }
                }
                // Runs after any deleted-content warning has been shown, for every successful run.
                ScmClientUIEnvironment.CurrentClientLoadHelper.LoadCompleted(LoadOperation, LoadPath);
                FilesystemEventMediator.DefaultInstance.OnElementsLoadedUnloaded(this, FilesystemClient.DefaultInstance.CurrentSandbox);
            }
        }

        /*****************PAGE FUNCTIONS******************/

        public override System.Windows.Controls.Page CreateFirstPage()
        {
            // Only RELOAD_OUT_OF_SYNC (and its aliases) opens the resync page, validating first
            // with a null parent; every other option starts on the general first page.
            switch (LoadOperation)
            {
                case LoadRepoOption.RELOAD_OUT_OF_SYNC:
                    {
                        //check for a multipel sandbox collision
                        ValidateLoad(null);
                        return new LoadRepositoryWorkspaceResyncPageFn2(this);
                    }
                default:
                    return new LoadRepositoryWorkspacePageFn1(this);
            }
        }

        /// <summary>
        /// Chooses the page by option: resync for RELOAD_OUT_OF_SYNC after validation, the
        /// load-rule page for LOAD_USING_LOADRULE, and the general second page otherwise.
        /// </summary>
        public Page GetSecondPage()
        {
            if (LoadOperation == LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                ValidateLoad(null);
                return new LoadRepositoryWorkspaceResyncPageFn2(this);
            }
            else if (LoadOperation == LoadRepoOption.LOAD_USING_LOADRULE) {
                return new LoadRepositoryWorkspaceLoadRulePageFn2(this);
            }
            else
            {
                return new LoadRepositoryWorkspacePageFn2(this);
            }
        }

        /// <summary>
        /// Both pages receive the current loadProblems list; canPressOk chooses the conflict page
        /// and its absence chooses the overlap page.
        /// </summary>
        public Page GetThirdPage(bool canPressOk)
        {
            if (canPressOk)
            {
                return new LoadRepositoryConflictPage(this, loadProblems);
            }
            else
            {
                return new LoadRepositoryOverlapLoadPage(this, loadProblems);
            }
        }

        /// <summary>
        /// Returns true when validation left at least one load problem. Old problems are cleared
        /// first, so only this run's results count.
        /// </summary>
        public bool populateDiscords(object sender)
        {
            clearLoadProblems();
            ValidateLoad(sender as DependencyObject);
            if (loadProblems != null && loadProblems.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Leaves loadProblems non-null and empty in either case, so the list object is reused once
        /// it exists.
        /// </summary>
        public void clearLoadProblems()
        {
            if (null == loadProblems)
            {
                loadProblems = new List<LoadProblem>();
            }
            else
            {
                loadProblems.Clear();
            }
        }

        /// <summary>
        /// Lists every deleted shareable as a full path in one warning dialog with only an OK
        /// button.
        /// </summary>
        private void DisplayDeletedContentWarningMessage(ShareableDTO[] deletedContents)
        {
            string[] deletedFiles = new string[deletedContents.Length];
            int i=0;
            foreach (ShareableDTO shareableDTO in deletedContents)
            {
                PathDTO relativePath = shareableDTO.RelativePath;
                String combinedPath = shareableDTO.SandboxPath;

                // Each segment is appended in turn to the sandbox path, so segments [comp, src,
                // a.txt] under a sandbox give that sandbox joined with comp, then src, then a.txt.
                foreach (String segment in relativePath.Segments)
                {
                    combinedPath = ResilientPath.Combine(combinedPath, segment);
                }

                deletedFiles[i++] = combinedPath;
            }
            // Handle The Error And Return 
            DetailedMultipleMessageDialog dialog = new DetailedMultipleMessageDialog(Parent, SCMUILibraryResources.CanNotLoadContentTitle, SCMUILibraryResources.DeletedShareablesMessage, deletedFiles, System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
            WPFUtil.ShowModalDialog(dialog);
        }


        /// <summary>
        /// Parse the exception for details
        /// </summary>
        /// <param name="data">The data object to parse</param>
        /// <returns>an array of detailed error messages.</returns>
        private List<String> ParseExceptionForDetails(JSONObject data)
        {
            List<String> actionableItems = null;

            if (data == null)
            {
                return null;
            }

            // Details come only from the "-children" array; a missing or empty array returns null,
            // and entries without a non-empty "-message" are skipped, so the list can come back
            // empty.
            JSONArray detailsArray = data["-children"] as JSONArray;

            if (detailsArray != null && detailsArray.Count != 0)
            {
                actionableItems = new List<string>(detailsArray.Count);

                String tempEntry = null;

                foreach (JSONObject nextEntry in detailsArray)
                {
                    if (nextEntry != null)
                    {
                        tempEntry = nextEntry.Get("-message") as String;
                        if (String.IsNullOrEmpty(tempEntry) == false)
                        {
                            actionableItems.Add(tempEntry);
                        }
                    }
                }
            }

            return actionableItems;
        }

        /// <summary>
        /// File.Exists returns false for directories, so a folder path is not valid here.
        /// </summary>
        internal static bool IsValidFile(string file)
        {
            return !String.IsNullOrEmpty(file) && File.Exists(file);
        }

        /// <summary>
        /// Removes the folders at the given indices from FoldersToLoad
        /// </summary>
        /// <param name="indicesToRemove"></param>
        internal void RemoveFoldersOutOfSync(List<int> indicesToRemove) {
            // Sorting in place changes the caller's list. Removing from the highest index down
            // keeps lower indices valid: [0,2] on [A,B,C] removes C then A, which leaves [B].
            // Indices must be distinct, since [1,1] on [A,B,C] would remove both B and C.
            indicesToRemove.Sort();
            List<FilesystemClient.FoldersInComponent> remainingFolders = new List<FilesystemClient.FoldersInComponent>(FoldersToLoad);

            for (int i = indicesToRemove.Count - 1; i >= 0; i--) {
                //use the indices in reverse order
                remainingFolders.RemoveAt(indicesToRemove[i]);
            }

            //the rest are our winners
            FoldersToLoad = remainingFolders.ToArray();
        }

    }

    /// <summary>
    /// Wizard Data for the Load As Wizard
    /// </summary>
    public class LoadAsWizardData : LoadWizardData
    {
        /// <summary>
        /// Always uses LOAD_AS with no initial components and the helper's default load path.
        /// </summary>
        public LoadAsWizardData(DependencyObject parent, ITeamRepository repo, string workspaceItemId)
            : base(parent, repo, workspaceItemId, null, LoadRepoOption.LOAD_AS)
        {
        }

        public virtual String Name
        {
            get; set;
        }
        /// <summary>
        /// The getter ignores any stored value and always derives the path from LoadPath; the
        /// setter writes the base storage, which this getter never reads.
        /// </summary>
        public override String TargetPath
        {
            get
            {
                // RelativePath takes precedence and Name is only the fallback: with LoadPath
                // C:\ws, an empty RelativePath and Name proj, the result is C:\ws\proj.
                String relPath = (String.IsNullOrEmpty(RelativePath)) ? Name : RelativePath;
                String path = ResilientPath.Combine(LoadPath, relPath);
                // Alternate separators become the primary one, so on Windows a/b turns into a\b.
                return path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }
            set
            {
                base.TargetPath = value;
            }
        }

    }

    /// <summary>
    /// Wizard Data for the Load As iwith Folder Wizard
    /// </summary>
    public class LoadFolderAsWizardData : LoadAsWizardData
    {
        private FolderWrapper folderWrapper = null;

        /// <summary>
        /// The getter always returns one entry built from the folder wrapper and RelativePath;
        /// values assigned through the setter go to the base storage and are not returned here.
        /// </summary>
        public override FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get
            {
                // The entry is marked with the kind "folder" and carries RelativePath, which is
                // also what TargetPath appends to LoadPath.
                FilesystemClient.FoldersInComponent fl = new FilesystemClient.FoldersInComponent(folderWrapper.ComponentId, folderWrapper.FolderId, "folder", RelativePath);
                return new FilesystemClient.FoldersInComponent[] { fl };
            }
            set
            {
                base.FoldersToLoad = value;
            }
        }

        public override String Name
        {
            get
            {
                return folderWrapper.FolderItem.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Title { get { return SCMUILibraryResources.LOAD_REPOSITORY_FOLDER; } }
        public override string SubTitle { get { return string.Format(SCMUILibraryResources.SPECIFY_LOAD_FOLDER, RelativePath); } }

        public LoadFolderAsWizardData(DependencyObject parent, ITeamRepository repo, FolderWrapper wrapper, ScmVersionable versionable)
            : base(parent, repo, wrapper.WorkspaceId)
        {
            this.folderWrapper = wrapper;
            // The versionable path is URL-decoded, so %20 and + become spaces before the path is
            // used for TargetPath and the subtitle.
            this.RelativePath = HttpUtility.UrlDecode(versionable.Path);
        }
    }

    /// <summary>
    /// Wizard Data for the Load As with File Wizard
    /// </summary>
    public class LoadFileAsWizardData : LoadAsWizardData
    {
        private FileItemWrapper fileItemWrapper = null;

        public override FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get
            {
                // Same single-entry rule as the folder case, with the file item id and the kind
                // "file".
                FilesystemClient.FoldersInComponent fl = new FilesystemClient.FoldersInComponent(fileItemWrapper.ComponentId, fileItemWrapper.FileItemId, "file", RelativePath);
                return new FilesystemClient.FoldersInComponent[] { fl };
            }
            set
            {
                base.FoldersToLoad = value;
            }
        }

        public override String Name
        {
            get
            {
                return fileItemWrapper.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Title { get { return SCMUILibraryResources.LOAD_REPOSITORY_FILE; } }
        public override string SubTitle { get { return string.Format(SCMUILibraryResources.SPECIFY_LOAD_FILE, RelativePath); } }

        public LoadFileAsWizardData(DependencyObject parent, ITeamRepository repo, FileItemWrapper wrapper, ScmVersionable versionable)
            : base(parent, repo, wrapper.WorkspaceId)
        {
            this.fileItemWrapper = wrapper;
            // Decoded the same way as for folders, so the file lands under LoadPath at its
            // repository path.
            this.RelativePath = HttpUtility.UrlDecode(versionable.Path);
        }
    }

    /// <summary>
    /// Wizard Data for the Load As with Component Wizard
    /// </summary>
    public class LoadComponentAsWizardData : LoadAsWizardData
    {
        /// <summary>
        /// Provides the component id and name used for FoldersToLoad, Name, RelativePath and the
        /// subtitle.
        /// </summary>
        private ComponentWrapper componentWrapper = null;
        private String RootFolderId
        {
            get; set;
        }

        public override FilesystemClient.FoldersInComponent[] FoldersToLoad
        {
            get
            {
                // Loads the component from its root folder, using the three-argument form without
                // a kind string.
                FilesystemClient.FoldersInComponent fl = new FilesystemClient.FoldersInComponent(componentWrapper.ComponentId, RootFolderId, RelativePath);
                return new FilesystemClient.FoldersInComponent[] { fl };
            }
            set
            {
                base.FoldersToLoad = value;
            }
        }

        public override String Name
        {
            get
            {
                return componentWrapper.ComponentName;
            }
            set
            {
                base.Name = value;
            }
        }

        public override string Title { get { return SCMUILibraryResources.LOAD_REPOSITORY_FOLDER; } }
        public override string SubTitle { get { return string.Format(SCMUILibraryResources.SPECIFY_LOAD_COMPONENT, componentWrapper.ComponentName); } }

        public LoadComponentAsWizardData(DependencyObject parent, ITeamRepository repo, ComponentWrapper wrapper, Component component)
            : base(parent, repo, wrapper.WorkspaceId)
        {
            this.componentWrapper = wrapper;
            // Setting RelativePath to the component name makes TargetPath resolve to LoadPath
            // joined with that name, for example C:\ws\MyComp.
            this.RelativePath = wrapper.ComponentName;
            this.RootFolderId = component.RootFolder.ItemId;

        }
    }
}
