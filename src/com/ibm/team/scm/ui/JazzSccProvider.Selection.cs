/*
 * Handles Visual Studio commands for selected solution items (unlock, refresh, annotate, move,
 * properties and related artifacts) and the selection and project lookups they depend on. Most
 * handlers follow the same path: resolve a copy file area from the solution directory or the sync
 * cache, collect the selected paths through GetFilesForPerformingScmOperation, resolve symbolic
 * links against that area, then pass the paths to a filesystem utility or helper. Selection data
 * comes from GetSelectedNodes, which reads the shell's current single or multiple selection into
 * VSITEMSELECTION entries. GetLoadedControllableProjectsEnum walks the loaded projects and keeps
 * only those that implement IVsSccProject2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.feeds;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// This is the Scc package.
    /// It provides the following services to Solution and Project objects:
	/// 1) A Source Control Provider SccProvider service
	/// 2) A Source Control Manager service (to be registered)
	/// 3) Persisting Source Control related information in the Solution (new sln file tags)
    /// This package also contributes menus to the VS Core IDE.
    /// </summary>
	public sealed partial class JazzSccProvider : Package, IHistoryViewPackage,
	IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider,
	IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions, IVsPersistSolutionProps, IVsPersistSolutionOpts,
	IVsPackageDynamicToolOwner, IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider,
	IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider,
	IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider,
    IScriptingMediatorProvider
    {
        public bool SolutionHasDirtyProps
        {
            // Returns the backing flag as is; the setter stores whatever it is given, so callers
            // decide when the solution properties count as dirty.
            get { return solutionHasDirtyProps; }
            set { solutionHasDirtyProps = value; }
        }

    private void Exec_icmdUnlock(Object sender, EventArgs e)
    {
            // Without a solution file name there is nothing to unlock, so the handler returns
            // without touching the selection.
            if (!IsThereASolution())
                return;

            try
            {

                // The argument false is passed to the file collector, and the result is cast to
                // List; a result of any other list type becomes null here.
                List<String> toUnlock = GetFilesForPerformingScmOperation(false) as List<String>;

                LockUnlockUtility.UnlockResources(toUnlock);
            }
            catch (ResourceNotSharedException)
            {
                // A selection containing an unshared resource is reported to the user under the
                // lock dialog title instead of being partly unlocked.
                ShowMessageForUnsharedFile(ScmUIResources.DIALOG_LOCK_TITLE);
            }
    }

    private void Exec_icmdRefresh(Object sender, EventArgs e)
    {
            // The copy file area is looked up for the solution directory first; if the client
            // finds none, the cached area from SyncCache is used instead.
            String fileName = GetSolutionDirectory();
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            string cfa = fsClient.GetCopyFileArea(fileName) ?? SyncCache.Instance.GetCopyFileArea();
            if (cfa != null)
            {
                IList<VSITEMSELECTION> selectedNodes;
                // Non-recursive collection that also hands back the raw selected nodes, so entries
                // that map to no file can be checked in the loop below.
                IList<String> files = GetSelectedFilesInControlledProjects(false,out selectedNodes);
                foreach (VSITEMSELECTION item in selectedNodes)
                {
                    // Entries whose item id equals 0xfffffffe are added as a directory path: the
                    // solution directory when there is no hierarchy, otherwise the value of
                    // property -2021 read from that hierarchy.
                    if (item.itemid == 0xfffffffe)
                    {
                        String path = null;
                        if (item.pHier == null)
                        {
                            path = fileName;
                        }
                        else
                        {
                            object retStr;
                            item.pHier.GetProperty(0xfffffffe, -2021, out retStr);
                            path = retStr.ToString();
                        }

                        files.Add(path);
                    }

                }

                // All paths, including the ones added above, are canonicalized against the copy
                // file area before being copied into an array for the sandbox refresh.
                IList<String> filespath = SymbolicLinkUtil.GetCanonicalPath(files, cfa); //convert symbolic link path to the resolved path
                String[] localPath = new String[filespath.Count];
                filespath.CopyTo(localPath, 0);
                // The refresh covers only the collected local paths inside the resolved copy file
                // area, and shows progress while it runs.
                FilesystemSandboxUtil.RefreshSandboxChangesWithProgress(cfa, localPath);
            }
	}

        private void Exec_icmdAnnotate(Object sender, EventArgs e)
        {
            String fileName = GetSolutionDirectory();
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            // Uses the same lookup as Refresh; when neither the client nor the cache yields an
            // area, the command does nothing at all.
            string cfa = fsClient.GetCopyFileArea(fileName) ?? SyncCache.Instance.GetCopyFileArea();
            if (cfa != null)
            {
                if (!IsThereASolution())
                {
                    return;
                }

                List<String> files = null;
                try
                {
                    files = GetFilesForPerformingScmOperation(false) as List<String>;
                }
                catch (ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ScmUIResources.Annotation_Error);
                    return;
                }

                // Annotation works on a single file, so an empty selection, several files or a
                // result that is not a List ends the command silently.
                if (files == null || files.Count != 1)
                {
                    return;
                }

                String selectedFileName = files[0];

                // The canonical path is used for the server query, while the display name below is
                // taken from the path as it was selected.
                String canonicalizedFileName = SymbolicLinkUtil.GetCanonicalPath(selectedFileName, cfa);               

                String fileToAnnotate = ResilientPath.GetFileName(selectedFileName);
                ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, ScmUIResources.Annotating_File);
                OperationRunner<Object, ResourcePropertiesDTO> runner = new OperationRunner<Object, ResourcePropertiesDTO>(progressMonitor);
                // The first delegate runs under the progress dialog and fetches the file's
                // resource properties; the second gets that result, a cancel flag and any error.
                runner.Run(delegate(Object nullObj, IProgressMonitor monitor)
                    {
                        // Ten work units are reserved and all of them go to the sub-monitor of the
                        // properties call; the finally block marks the monitor done even when the
                        // call throws.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.GETTING_RESOURCE_PROPERTIES_LIST, 10);
                        try
                        {
                            return fsClient.GetResourcePropertiesFromOSPath(canonicalizedFileName, new SubProgressMonitor(monitor, 10));
                        }
                        finally
                        {
                            monitor.Done();
                        }
                    },
                    null, delegate(Object nullObj, ResourcePropertiesDTO fileProperty, bool isCancelled, Exception error)
                    {
                        // A cancelled run ends quietly, while a failed run reports the error and
                        // returns before fileProperty is read.
                        if (isCancelled)
                        {
                            return;
                        }
                        else
                        {
                            if (error != null)
                            {
                                ExceptionHandler.Handle(ScmUIResources.Annotation_Error, ScmUIResources.ERROR_RESOURCE_PROPERTIES, error);
                                return;
                            }
                        }
                        // Only shared items whose versionable type is not "symbolic_link" are
                        // annotated; everything else falls through to the error messages in the
                        // else branch.
                        if (fileProperty.Shared && !fileProperty.VersionableItemType.Equals("symbolic_link")) //Can only perform annotate on file and folder, not on symbolic link
                        {
                            FileItemWrapper annotateObject = null;
                            try
                            {
                                annotateObject = CreateFileItemWrapperObject(fileProperty, fileToAnnotate);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHandler.Handle(ScmUIResources.Annotation_Error, ScmUIResources.AnnotateCmd_ServiceError, ex);
                                return;
                            }

                            try
                            {
                                // The selection is read again after the background work, and
                                // annotation only starts if it still holds exactly one file.
                                IList<String> selectedFiles = GetSelectedFilesInControlledProjects(false);

                                if (selectedFiles.Count != 1)
                                    return;

                                // The history handler gets the same wrapper that is annotated, and
                                // both go to BeginAnnotate together with the history view and the
                                // file's full path.
                                CommandHandler annotateCommand = new FileHistoryHandler(this, annotateObject, true);
                                AnnotationUtils.Instance.BeginAnnotate(GetHistoryView(null), annotateObject, fileProperty.FullPath, false, annotateCommand);
                            }
                            catch (Exception ex)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "Annotation failed: " + ex);
                                ExceptionHandler.Handle(ScmUIResources.Annotate_Title, ScmUIResources.AnnotateCmd_ServiceError, ex);
                            }
                        }
                        else
                        {
                            // Unshared items get a message naming their path; shared symbolic
                            // links get the general cannot-handle-input message.
                            if (!fileProperty.Shared)
                            {
                                ExceptionHandler.Handle(ScmUIResources.Annotate_Title, (String.Format(ScmUIResources.Annotate_PathNotShared, fileProperty.Path)), null);
                            }
                            else
                            {
                                ExceptionHandler.Handle(ScmUIResources.Annotate_Title, ScmUIResources.Annotate_cannotHandleInputErrorMessage, null);
                            }
                        }
                    });
            }
        }

        private void Exec_icmdMoveResource(Object sender, EventArgs e)
        {
            String fileName = GetSolutionDirectory();
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            string cfa = fsClient.GetCopyFileArea(fileName) ?? SyncCache.Instance.GetCopyFileArea();
            if (cfa != null)
            {
                if (!IsThereASolution())
                    return;

                List<String> filesToMove = null;
                try
                {
                    filesToMove = GetFilesForPerformingScmOperation(false) as List<String>;
                }
                catch(ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ScmUIResources.MOVE_TITLE);
                    return;
                }

                // Moving needs at least one path; unlike Annotate, several files may be moved in
                // one call.
                if (filesToMove == null || filesToMove.Count < 1)
                {
                    return;
                }         
                
                // Every selected path is resolved through symbolic links first, so the move helper
                // gets real locations within the copy file area.
                List<String> destroySymbolicLink = SymbolicLinkUtil.GetCanonicalPath(filesToMove, cfa); //convert symbolic link path to the resolved path

                MoveInSolutionHelper helper = new MoveInSolutionHelper();
                helper.MoveFilesOrFolders(cfa, destroySymbolicLink);
            }
        }

        private void Exec_icmdProperties(Object sender, EventArgs e)
        {
            String fileName = GetSolutionDirectory();
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            string cfa = fsClient.GetCopyFileArea(fileName) ?? SyncCache.Instance.GetCopyFileArea();
            if (cfa != null)
            {
                IList<String> filesToCheck = null;

                try
                {
                    // This handler uses the returned IList directly rather than casting it, and
                    // does not call IsThereASolution before collecting the files.
                    filesToCheck = GetFilesForPerformingScmOperation(false);
                }
                catch(ResourceNotSharedException)
                {
                    ShowMessageForUnsharedFile(ScmUIResources.PROPERTIES_TITLE);
                    return;
                }

                List<String> destroySymbolicLink = SymbolicLinkUtil.GetCanonicalPath(filesToCheck, cfa); //convert symbolic link path to the resolved path
                // The canonical paths are passed to ShowJazzProperties with the flag set to true.
                ShowJazzProperties(destroySymbolicLink, true);
            }
	}

		private void Exec_icmdOpenRelatedArtifacts(object sender, EventArgs e)
		{
			// Open, Add and Remove share one handler and differ only in the operation value and
			// the title used for error messages.
			Exec_RelatedArtifactsOperation(sender, e, RelatedArtifacts_Operation.OPEN, ScmUIResources.OpenRelatedArtifacts);
		}

		private void Exec_icmdAddRelatedArtifacts(object sender, EventArgs e)
		{
			Exec_RelatedArtifactsOperation(sender, e, RelatedArtifacts_Operation.ADD, ScmUIResources.AddRelatedArtifacts);
		}

		private void Exec_icmdRemoveRelatedArtifacts(object sender, EventArgs e)
		{
			Exec_RelatedArtifactsOperation(sender, e, RelatedArtifacts_Operation.REMOVE, ScmUIResources.RemoveRelatedArtifacts);
		}

		private void Exec_RelatedArtifactsOperation(object sender, EventArgs e, RelatedArtifacts_Operation operation, String ErrorTitle)
		{
				String fileName = GetSolutionDirectory();
				FilesystemClient fsClient = FilesystemClient.DefaultInstance;
				string cfa = fsClient.GetCopyFileArea(fileName) ?? SyncCache.Instance.GetCopyFileArea();
				if (cfa != null)
				{
					if (!IsThereASolution())
						return;

					List<String> file = null;
					try
					{
						file = GetFilesForPerformingScmOperation(false) as List<String>;
					}
					catch (ResourceNotSharedException)
					{
						ShowMessageForUnsharedFile(ErrorTitle);
						return;
					}

					// Related artifacts are handled for exactly one selected file; any other
					// count, or a null result, leaves the command without a message.
					if (file == null || file.Count != 1)
						return;

					String selectedFileName = file[0];
					// This name is computed from the selected path but is not passed to either
					// branch below.
					String fileToAddOrRemove = ResilientPath.GetFileName(selectedFileName);

					String canonicalizedFileName = SymbolicLinkUtil.GetCanonicalPath(selectedFileName, cfa);

					// Add always uses the AddRelatedArtifacts title; Open and Remove share one
					// call that receives a flag telling whether to remove.
					if (operation == RelatedArtifacts_Operation.ADD)
					{
						RelatedArtifactsLinkedToFileCommandHandler.AddRelatedArtifactsToFile(canonicalizedFileName, cfa, ScmUIResources.AddRelatedArtifacts);                   
					}
					else
					{
						RelatedArtifactsLinkedToFileCommandHandler.OpenOrRemoveRelatedArtifactsLinkedToFile(canonicalizedFileName, cfa, operation == RelatedArtifacts_Operation.REMOVE, ErrorTitle);                
					}
				}
		}

        /// <summary>
        /// Get the list of loaded controllable projects
        /// </summary>
        /// <returns>IList</returns>
        public IList<IVsSccProject2> GetLoadedControllableProjects()
        {
            // The Hashtable serves as a set of hierarchies, so the list order follows the table's
            // key enumeration and not the order of projects in the solution.
            Hashtable loadedProjects = GetLoadedControllableProjectsEnum();
            IList<IVsSccProject2> projectsList = new List<IVsSccProject2>(loadedProjects.Count);
            // The cast to IVsSccProject2 holds because the enumeration below stores only
            // hierarchies that implement that interface.
            foreach (IVsSccProject2 proj in loadedProjects.Keys)
            {
                projectsList.Add(proj);
            }
            return projectsList;
        }

        public Hashtable GetLoadedControllableProjectsEnum()
        {
            Hashtable loadedControllableProjects = new Hashtable();
            IVsSolution solution = (IVsSolution)base.GetService(typeof(SVsSolution));
            // An empty Guid means the enumeration is not limited to one project type, so every
            // loaded project is visited.
            Guid rguidEnumOnlyThisType = new Guid();
            IEnumHierarchies ppenum = null;
            ErrorHandler.ThrowOnFailure(solution.GetProjectEnum(((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION), ref rguidEnumOnlyThisType, out ppenum));
            IVsHierarchy[] rgelt = new IVsHierarchy[1];
            uint pceltFetched = 0;
            // Projects are fetched one by one, and the loop stops when Next fails or returns none;
            // a solution with no controllable projects gives an empty table.
            while (ppenum.Next(1, rgelt, out pceltFetched) == VSConstants.S_OK && pceltFetched == 1)
            {
                IVsSccProject2 pscp2Project = rgelt[0] as IVsSccProject2;

                if (pscp2Project != null)
                {
                    // The hierarchy itself is the key and true the value; a project that appears
                    // twice is stored once.
                    loadedControllableProjects[rgelt[0]] = true;
                }
            }
            return loadedControllableProjects;
        }

        /// <summary>
        /// Return true if there is a solution file name.
        /// </summary>
        private bool IsThereASolution()
        {
            // A solution counts as present whenever a file name is returned, including an unsaved
            // solution if it reports a name.
            String fileName = GetSolutionFileName();
            return (fileName != null);
        }

    private Hashtable GetSelectedHierarchies(ref IList<VSITEMSELECTION> sel, out bool solutionSelected)
    {
            // The flag is set when any entry has no hierarchy or a hierarchy that is the solution
            // itself; such an entry can still be counted as a project below.
            solutionSelected = false;
			Hashtable loadedHiers = new Hashtable();
			foreach (VSITEMSELECTION vsItemSel in sel)
			{
				if (vsItemSel.pHier == null || vsItemSel.pHier is IVsSolution)
				{
					solutionSelected = true;
				}
				// Only hierarchies implementing IVsSccProject2 go into the result, keyed by
				// hierarchy so several items from one project produce a single entry.
				IVsSccProject2 sccProj = vsItemSel.pHier as IVsSccProject2;
				if (sccProj != null)
				{
					loadedHiers[vsItemSel.pHier] = true;
				}
			}
			return loadedHiers;
    }

    /// <summary>
    /// Walks through the selected items and constructs a list of VSITEMSELECTIONs for them.
    /// </summary>
    /// <returns></returns>
    private IList<VSITEMSELECTION> GetSelectedNodes()
    {
      // Without the selection monitor service no selection can be read, so the method throws
      // instead of returning an empty list.
      IVsMonitorSelection monitorSelection = GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;
      if (monitorSelection == null)
      {
        throw new InvalidOperationException();
      }

      List<VSITEMSELECTION> selectedNodes = new List<VSITEMSELECTION>();
      IntPtr hierarchyPtr = IntPtr.Zero;
      IntPtr selectionContainerPtr = IntPtr.Zero;

      try
      {
        uint itemid;
        IVsMultiItemSelect multiItemSelect = null;
        // GetCurrentSelection hands back COM pointers that the finally block releases, whatever
        // path the code takes or whichever call throws.
        ErrorHandler.ThrowOnFailure(monitorSelection.GetCurrentSelection(out hierarchyPtr, out itemid, out multiItemSelect, out selectionContainerPtr));

        // VSITEMID_SELECTION means several items are selected and must be read through
        // multiItemSelect; any other id names a single item.
        if (itemid != VSConstants.VSITEMID_SELECTION)
        {
          // single item selection
          if (itemid != VSConstants.VSITEMID_NIL)
          {
            // A single item with no hierarchy pointer is kept with a null pHier, which the callers
            // use to detect that the solution is selected.
            if (hierarchyPtr == IntPtr.Zero)
            {
              VSITEMSELECTION vsItemSelection;
              vsItemSelection.pHier = null;
              vsItemSelection.itemid = itemid;
              selectedNodes.Add(vsItemSelection);
            }
            else
            {
              IVsHierarchy hierarchy = (IVsHierarchy)Marshal.GetObjectForIUnknown(hierarchyPtr);
              VSITEMSELECTION vsItemSelection;
              vsItemSelection.pHier = hierarchy;
              vsItemSelection.itemid = itemid;
              selectedNodes.Add(vsItemSelection);
            }
          }
        }
        else if (multiItemSelect != null)
        {
          // multiple item selection
          uint numberOfSelectedItems;
          int isSingleHierarchyInt;
          ErrorHandler.ThrowOnFailure(multiItemSelect.GetSelectionInfo(out numberOfSelectedItems, out isSingleHierarchyInt));

          // When the count is zero, nothing is added; an empty selection or a VSITEMID_NIL item
          // both yield an empty list.
          if (numberOfSelectedItems > 0)
          {
            VSITEMSELECTION[] vsItemSelections = new VSITEMSELECTION[numberOfSelectedItems];
            ErrorHandler.ThrowOnFailure(multiItemSelect.GetSelectedItems(0, numberOfSelectedItems, vsItemSelections));
            foreach (VSITEMSELECTION vsItemSelection in vsItemSelections)
            {
              selectedNodes.Add(vsItemSelection);
            }
          }
        }
      }
      finally
      {
        if (hierarchyPtr != IntPtr.Zero)
        {
          Marshal.Release(hierarchyPtr);
        }

        if (selectionContainerPtr != IntPtr.Zero)
        {
          Marshal.Release(selectionContainerPtr);
        }
      }

      return selectedNodes;
    }

        /// <summary>
        /// This function will recurse folders, so anytime something should be done for all selected files and for all files inside that directory, 
        /// this function should be used
        /// </summary>
        private IList<String> GetSelectedFilesInControlledProjects(bool recurse)
        {
            IList<VSITEMSELECTION> selectedNodes = null;
            // The selected nodes are gathered and then discarded, so callers receive only the file
            // paths.
            return GetSelectedFilesInControlledProjects(recurse, out selectedNodes);
        }

        private IList<String> GetSelectedFilesInControlledProjects()
        {
            // The parameterless overload recurses into folders by default.
            return GetSelectedFilesInControlledProjects(true);
        }

        /// <summary>
        /// This function will recurse folders and return all selected files for the given selected nodes.
        /// </summary>
        private IList<String> GetSelectedFilesInControlledProjects(out IList<VSITEMSELECTION> selectedNodes)
        {
            // Recurses into folders as well, and also returns the selected nodes, as Refresh does
            // when it uses the two-argument form with false.
            return GetSelectedFilesInControlledProjects(true, out selectedNodes);
        }
    }
}
