using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using EnvDTE80;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Security;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.feeds;
using com.ibm.team.scm.ui.options;
using com.ibm.team.scm.ui.preferences.pages;
using com.ibm.team.scm.ui.historyview.options;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.ui.filebrowser;
using Microsoft.VisualStudio.TextManager.Interop;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.foundation.ui.search;

namespace com.ibm.team.scm.ui {
#pragma warning disable 0618
    public sealed partial class JazzSccProvider : Package, IHistoryViewPackage, IChangeSetExplorerViewProvider, SChangeSetExplorerViewProvider, IJazzScmSearchProvider, ISearchViewProvider, IScmFunctions, IVsPersistSolutionProps, IVsPersistSolutionOpts, IVsPackageDynamicToolOwner, IFeedsListener, ISandboxToolWindowProvider, SSandboxToolWindowProvider, IVsShellPropertyEvents, IRepositoryFileBrowserToolWindowProvider, SRepositoryFileBrowserToolWindowProvider, IDocumentOpenServiceProvider, SDocumentOpenServiceProvider, IRepositoryFileBrowserView, IPendingChangesViewProvider, IChangeSummaryViewProvider, SChangeSummaryToolWindowProvider, IPortEditorViewProvider, IGraphicalBaselineViewProvider, IScriptingMediatorProvider
#pragma warning restore 0618
    {
        /********************************************************************
        * Methods used to deal with CLASSIC SCC interface
        *******************************************************************/
        private IList<string> GetSelectedFilesInControlledProjects(bool recurse, out IList<VSITEMSELECTION> selectedNodes)
        {
            // Collects paths for the selected nodes. With recurse false each node gives its own
            // files; with recurse true each node gives its whole subtree, and selecting everything
            // widens the scope to every controlled loaded project plus the solution.
            IList<string> selectedFiles = new List<string>();

            selectedNodes = GetSelectedNodes();            
            if (recurse)
            {
                bool allSelected = false;
                GetSelectedHierarchies(ref selectedNodes, out allSelected);
                if (allSelected)
                {
                    // The explicit selection is discarded and replaced by project roots, so no
                    // node is listed twice.
                    selectedNodes.Clear();
                    // Only loaded projects appear in this table; unloaded projects are never
                    // added.
                    Hashtable htControlledSccProjects = GetLoadedControllableProjectsEnum();

                    // only look at loaded projects
                    foreach (IVsHierarchy ioLoadedHier in htControlledSccProjects.Keys)
                    {
                        if (sccService.IsProjectControlled(ioLoadedHier))
                        {
                            VSITEMSELECTION selection;
                            selection.pHier = ioLoadedHier;
                            // VSITEMID.Root (0xFFFFFFFE) stands for the whole hierarchy, so the
                            // loop below maps the entry to its project file or to its whole tree.
                            selection.itemid = (uint)VSConstants.VSITEMID.Root;
                            selectedNodes.Add(selection);
                        }
                    }
                    // A null hierarchy asks about the solution itself; if it is controlled, its
                    // root is added too.
                    if (sccService.IsProjectControlled(null))
                    {
                        // The solution service is used as the hierarchy of the solution node. When
                        // it is not an IVsSccProject2, the loop below turns it into the solution
                        // file path.
                        IVsHierarchy ioLoadedHier = (IVsHierarchy)GetService(typeof(SVsSolution));
                        VSITEMSELECTION selection;
                        selection.pHier = ioLoadedHier;
                        selection.itemid = (uint)VSConstants.VSITEMID.Root;
                        selectedNodes.Add(selection);
                    }
                }
            }

            foreach (VSITEMSELECTION selectedNode in selectedNodes)
            {
                IVsSccProject2 pscp2Project = selectedNode.pHier as IVsSccProject2;
                if (pscp2Project == null)
                {
                    // Nodes that are not IVsSccProject2, such as the solution node, contribute the
                    // solution file. This may be null when GetSolutionInfo fails.
                    selectedFiles.Add(GetSolutionFileName());
                    continue;
                }
                IVsProject ivp = selectedNode.pHier as IVsProject;
                string itemFile = null;
                ivp.GetMkDocument(selectedNode.itemid, out itemFile);
                if (recurse)
                {
                    // In recursive mode the paths come from the subtree below the node rather than
                    // from itemFile.
                    IList<string> children = GetProjectFiles(pscp2Project, selectedNode.itemid);
                    foreach (String file in children)
                    {
                        selectedFiles.Add(file);
                    }
                    continue;
                }
                else
                {
                    if (selectedNode.itemid == (uint)VSConstants.VSITEMID.Root)
                    {
                        // A project root is replaced by its project file, but only if that file
                        // exists. Otherwise itemFile becomes null and the node files are used
                        // instead.
                        itemFile = GetProjectFileName(pscp2Project, true);
                    }
                    // A directory is added as a single path and is not expanded into its files.
                    if (Directory.Exists(itemFile))
                    {
                        selectedFiles.Add(itemFile);
                    }
                    else
                    {
                        IList<string> nodeFiles = GetNodeFiles(pscp2Project, selectedNode.itemid);
                        foreach (string nodeFile in nodeFiles)
                        {
                            selectedFiles.Add(nodeFile);
                        }
                    }
                }
            }

            return selectedFiles;
        }

        /// <summary>
        /// Returns the files associated with the selected item.
        /// </summary>
        public IList<string> GetNodeFiles(IVsHierarchy hier, uint itemid)
        {
            // Make sure the item is associated with a stand alone project 
            // or a solution folder inside a solution.
            IVsSccProject2 pscp2 = hier as IVsSccProject2;
            // A hierarchy that is not an IVsSccProject2 becomes null here and gives an empty list
            // back.
            return GetNodeFiles(pscp2, itemid);
        }

        /// <summary>
        /// Returns the files associated with the selected item.
        /// </summary>
        private IList<string> GetNodeFiles(IVsSccProject2 pscp2, uint itemid)
        {
            // Always returns a list, which is empty when pscp2 is null or GetSccFiles fails.
            IList<String> files = new List<String>();
            if (pscp2 != null)
            {
                // Getting the name of the physical files.
                // A project item can have zero, one or several associated physical files.
                CALPOLESTR[] pathStr = new CALPOLESTR[1];
                CADWORD[] flags = new CADWORD[1];

                // On failing we leave files empty.
                if (pscp2.GetSccFiles(itemid, pathStr, flags) == VSConstants.S_OK)
                {
                    for (int elemIndex = 0; elemIndex < pathStr[0].cElems; ++elemIndex)
                    {
                        // Each element of pElems is a pointer to a string, so element n sits at n
                        // * IntPtr.Size bytes. In a 64-bit process element 2 is read at offset 16;
                        // in a 32-bit process it is read at offset 8.
                        IntPtr pathPtr = Marshal.ReadIntPtr(pathStr[0].pElems, elemIndex * IntPtr.Size);
                        String path = Marshal.PtrToStringAuto(pathPtr);
                        // Null or empty entries are skipped with a warning rather than added, so
                        // the result can hold fewer paths than cElems.
                        if (string.IsNullOrEmpty(path))
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "We read an invalid path pointer out of GetSccFiles");
                        }
                        else
                        {
                            files.Add(path);

                            // Getting special files. Special files are project files closely related to the item of the selected node
                            // (example a Windows form and its resx file).
                            if ((flags.Length > 0) && (flags[0].cElems > 0))
                            {
                                // The flags array runs parallel to the path array with one 4-byte
                                // DWORD per path, so the flag for element 2 is at offset 8
                                // whatever the pointer size. A nonzero flag means this path has
                                // special files to query.
                                int special = Marshal.ReadInt32(flags[0].pElems, elemIndex * sizeof(int));
                                if (special != 0)
                                {
                                    CALPOLESTR[] specialFilesNames = new CALPOLESTR[1];
                                    CADWORD[] qsflags = new CADWORD[1];
                                    pscp2.GetSccSpecialFiles(itemid, path, specialFilesNames, qsflags);
                                    for (int specialFilesNamesIndex = 0; specialFilesNamesIndex < specialFilesNames[0].cElems; ++specialFilesNamesIndex)
                                    {
                                        IntPtr specialFileNamePtr = Marshal.ReadIntPtr(specialFilesNames[0].pElems, specialFilesNamesIndex * IntPtr.Size);
                                        String specialFileName = Marshal.PtrToStringAuto(specialFileNamePtr);
                                        files.Add(specialFileName);
                                        // Each name is copied into a managed string before its
                                        // native block is freed. Reading after the free would
                                        // touch released memory.
                                        Marshal.FreeCoTaskMem(specialFileNamePtr);
                                    }
                                    if (specialFilesNames[0].cElems > 0)
                                    {
                                        // The array block is freed separately from the strings it
                                        // points to, and only when the callee returned at least
                                        // one element.
                                        Marshal.FreeCoTaskMem(specialFilesNames[0].pElems);
                                    }
                                }
                            }

                            Marshal.FreeCoTaskMem(pathPtr);
                        }
                    }
                    if (pathStr[0].cElems > 0)
                    {
                        Marshal.FreeCoTaskMem(pathStr[0].pElems);
                    }
                    else
                    {
                        // If here then probably a project or solution file itself so get fully qualified file name using IVsProject2 not IVsSccProject2.
                        IVsProject pvsp = (IVsProject)pscp2;
                        string docName;
                        if (pvsp.GetMkDocument(itemid, out docName) == VSConstants.S_OK)
                        {
                            // The fallback path is kept only when the file exists on disk, so a
                            // missing project or solution file yields an empty list.
                            if (File.Exists(docName))
                            {
                                files.Add(docName);
                            }
                        }
                    }
                }
            }
            return files;
        }

        bool IsScmOperationInvokedFromEditor()
        {
            string itemPath;
            return IsScmOperationInvokedFromEditor(out itemPath);
        }

        /// <summary>   
        /// Determines whether SCM (i.e. Jazz Source Control) operation (e.g. check in, check out) is invoked from editor   
        /// by looking at the workbench window type of the active window.  
        /// </summary>    
        /// <param name="fileName">Absolute path of the document opened in the editor, or null.</param>    
        /// <returns>Returns true if SCM operation is invoked from editor; otherwise, returns false.</returns>  
        public bool IsScmOperationInvokedFromEditor(out string fileName)
        {
            fileName = null;
            // When DTE is unavailable, the operation counts as not coming from the editor.
            DTE vsProj = GetService(typeof(DTE)) as DTE;
            if (vsProj != null)
            {
                vsWindowType windowType = vsProj.ActiveWindow.Type;
                if (windowType == vsWindowType.vsWindowTypeDocument)
                {
                    Document dec = vsProj.ActiveDocument;
                    if ((dec != null) && (dec.FullName != null))
                    {
                        fileName = dec.FullName;
                    }
                    // This returns true whenever the active window is a document window, even when
                    // fileName stays null. Callers must cope with a null path on a true result.
                    return true;
                }
            }
            return false;
        }

        /// <summary>   
        /// Returns a list of absolute paths of files on which the specified SCM operation
        /// (e.g. check in, check out) should be performed.
        /// If the operation is invoked from the code editor and the document opened there is not
        /// the only file selected in Solution Explorer, returns a list with the path of that
        /// document; otherwise, returns the list of selected files in Solution Explorer.
        /// This method also throws an exception if the current document is not part of a sandbox    
        /// and an attempt has been made to check it in.  
        /// </summary>    
        /// <param name="recurse">Whether the scope of the result selected files in Solution Explorer should  
        /// include the entire project.</param>    
        /// <returns>A list of absolute paths of files on which the specified SCM operation
        /// (e.g. check in, check out) should be performed.</returns>   
        /// <exception cref="ResourceNotSharedException">Thrown if the current document is not part of a sandbox   
        /// of a stream .</exception>  
        public IList<string> GetFilesForPerformingScmOperation(bool recurse)
        {
            String editorItemPath;
            bool fromEditor = IsScmOperationInvokedFromEditor(out editorItemPath);
            // The as-cast yields null if the returned list is not a List<string>.
            // UnableToLocateFileInSolutionExplorer treats null as no match, and the final return
            // may then hand back null.
            List<string> selectionsInSolutionExplorer = GetSelectedFilesInControlledProjects(recurse) as List<string>;

            // The editor document wins unless Solution Explorer has exactly one selected path
            // equal to it. For example, with two files selected and one of them being the editor
            // document, only the editor document is returned.
            if (fromEditor &&
                UnableToLocateFileInSolutionExplorer(editorItemPath, selectionsInSolutionExplorer))
            {
                // True and null both let the operation go ahead on the editor file; only a
                // definite false stops it.
                bool? isFileShared = IsResourceShared(editorItemPath);
                
                //If the current file in the editor exists physically but is not in any sandbox of a stream, throw an exception.
                if (isFileShared == false)
                {
                    throw new ResourceNotSharedException { Name = editorItemPath};
                }

                //Check-in or other operation should still proceed because SCC is enabled. (e.g. in case of Check-in, user could shelve instead).
                // If the current item in the editor is different from the selected ones in Solution Explorer, ignore the selected ones in 
                // Solution Explorer and proceed with the operation based on the current item from editor.
                return new List<string> { editorItemPath };
            }

            return selectionsInSolutionExplorer;
        }

        /// <summary>   
        /// Retrieves the SyncInfo for the provided resource from the SyncCache and returns its Shared   
        /// property.  
        /// </summary>    
        /// <param name="filePath">Absolute path of the file to retrieve SyncInfo for from the SyncCache.</param>    
        /// <returns>Returns true if the resource is available in the SyncCache and its SyncInfo.Shared  
        /// returns true; otherwise, returns false.</returns>  
        private bool IsResourceInSyncCacheAndShared(string filePath)
        {
            SyncInfo syncInfo = SyncCache.Instance.GetSyncStatus(filePath);
            return syncInfo.Shared;
        }

        /// <summary>   
        /// Determines whether the resource is in any sandbox of a stream given its path.   
        /// Note that this method checks the SyncCache first for efficiency.  
        /// </summary>    
        /// <param name="filePath">Absolute path of the file</param>    
        /// <returns>Returns true if the resource is in any sandbox of a stream; otherwise, returns false.  
        /// Returns null if the sync info or SCM service cannot be obtained from server.  </returns>  
        private bool? IsResourceShared(string filePath)
        {
            //First ask the SyncCache since it may already have the answer
            if (IsResourceInSyncCacheAndShared(filePath))
            {
                // Only a positive cache answer short-circuits. A cache miss or a cached false
                // still goes to the server, so a false from the cache alone never makes the result
                // false.
                return true;
            }

            bool? isShared = null;
            // isShared is read right after Run returns. The code therefore relies on IsBlocking
            // making Run wait until the completion callback has run; otherwise null would be
            // returned before the answer arrives.
            VsStatusbarProgressViewer progressViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, ScmUIResources.GETTING_RESOURCE_PROPERTIES);
            var operationRunner = new OperationRunner<string, ResourcePropertiesDTO>(progressViewer);
            operationRunner.IsBlocking = true;
            // Without a copy file area nothing is queried and the result stays null, which callers
            // treat as unknown rather than unshared.
            string copyFileArea = SyncCache.Instance.GetCopyFileArea();
            if (copyFileArea != null)
            {
                operationRunner.Run(
                    (resourcePath, monitor) => FilesystemClient.DefaultInstance.GetResourceProperties(copyFileArea, resourcePath, false, monitor),
                    filePath,
                    (resourcePath, result, isCancelled, error) =>
                    {
                        // An error or a null result leaves isShared null; only a server result can
                        // produce false.
                        if (error != null)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Failed to get resource properties for the file opened in editor: " + error);
                        }
                        else if (result != null)
                        {
                            isShared = result.Shared;
                        }
                    });
            }
            return isShared;
        }

        private void ShowMessageForUnsharedFile(string title)
        {
            MessageDialog.Error(title, new MessageDetails(ScmUIResources.ResourceNotSharedErrorMessage));
        }

        /// <summary>
        /// True when there is no editor path, no selection list, not exactly one selected path, or
        /// a selected path that differs from the editor path per ResilientPath.Equals. Only a false
        /// result keeps the Solution Explorer selection.
        /// </summary>
        private bool UnableToLocateFileInSolutionExplorer(string editorFileName, IList<string> selectionsInSolutionExplorer)
        {
            // Perform case insensitive comparison on Windows OS
            return editorFileName == null ||
                selectionsInSolutionExplorer == null ||
                selectionsInSolutionExplorer.Count != 1 ||
                !ResilientPath.Equals(editorFileName, selectionsInSolutionExplorer[0]);
        }

        /*******************************************************************
        * Methods used to deal with (QSCC or "Quick SCC") interface (see QSCC reference)
        *******************************************************************/

        /// <summary>
        /// Determines if a multi-selected node is valid
        /// </summary>
        /// <param name="isMultiSelectAllowed">indicates that multiple files will be returned</param>
        /// <param name="recurse">recurse into child projects</param>
        /// <param name="showCommand">indicates if command should be always shown or only shown if enabled</param>
        /// <returns></returns>
        private bool ShouldAllowScmOperation(bool isMultiSelectAllowed, bool recurse, out bool showCommand)
        {
            IList<string> targetFiles;
            return ShouldAllowScmOperation(isMultiSelectAllowed, recurse, out showCommand, out targetFiles);
        }

        /// <summary>
        /// Determines if a multi-selected node is valid
        /// </summary>
        /// <param name="isMultiSelectAllowed">indicates that multiple files will be returned</param>
        /// <param name="recurse">recurse into child projects</param>
        /// <param name="showCommand">indicates if command should be always shown or only shown if enabled</param>
        /// <param name="targetFiles">A list of files eligible for SCM operation</param>
        /// <returns></returns>
        private bool ShouldAllowScmOperation(bool isMultiSelectAllowed, bool recurse, out bool showCommand, out IList<string> targetFiles)
        {
            // Stays true on the Solution Explorer route; only the editor route can hide the
            // command.
            showCommand = true;

            targetFiles = GetSelectedFilesInControlledProjects(recurse);

            string editorFileName;
            bool fromEditor = IsScmOperationInvokedFromEditor(out editorFileName);
            bool isEditorFileSelectedInSolutionExplorer = false;
            if (fromEditor &&
                UnableToLocateFileInSolutionExplorer(editorFileName, targetFiles))
            {
                // Receives the result of ShouldAllowScmOperationFromEditor, which also sets
                // showCommand.
                isEditorFileSelectedInSolutionExplorer = ShouldAllowScmOperationFromEditor(
                    editorFileName, out showCommand);
                //Ignore selections in Solution Explorer and perform the operation on the file
                //opened in the current editor.
                targetFiles = new List<string> { editorFileName };
                // targetFiles is replaced by the editor path even when false is returned, so
                // callers see the file that was judged.
                return isEditorFileSelectedInSolutionExplorer;
            }

            // Multi-select commands need at least one path, and every path must pass the sandbox
            // check. Single-item commands need exactly one path that exists as a file, so a
            // selected folder or a missing file disables them.
            if (isMultiSelectAllowed)
            {
                // we have to have at least one element AND all of our elements have to be controlled sandbox elements...
                return (targetFiles.Count > 0) && HasNoSymlinkParentOrTargetIsInSandbox(targetFiles);
            }
            else
            {
                // for non-multi-select commands we want to make sure only one item is selected and that it 
                // is a file and not a directory
                return (targetFiles.Count == 1) && !Directory.Exists(targetFiles[0]) && File.Exists(targetFiles[0]) &&
                    HasNoSymlinkParentOrTargetIsInSandbox(targetFiles[0]);
            }
        }

        /// <summary>
		/// Returns true if the SCM operation may be performed on the file opened in the editor,
		/// and the accompanying state for QS. Otherwise returns false.
		/// </summary>
		/// <param name="editorFileName">Full path of the item in the code editor</param>         
        /// <param name="showCommand">Whether the command should be displayed</param>
        /// <returns>True if the operation may be performed on the file in the editor and False otherwise</returns>
        private bool ShouldAllowScmOperationFromEditor(string editorFileName, out bool showCommand)
        {
            // A null name counts as a missing file, so the command is both hidden and refused.
            bool editorFileExists = (editorFileName != null) ? File.Exists(editorFileName) : false;
            showCommand = false;

            if (editorFileExists && !IsRemote(editorFileName) ) // remote files are read-only
            {
                // there is only one viable file -- the individual open document. Make sure it is in the sandbox.
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                // The copy file area is looked up from the solution directory, not from the file.
                // The editor file must therefore lie under the area that holds the solution.
                string solutionDirectory = GetSolutionDirectory();
                string copyFileArea = fsClient.GetCopyFileArea(solutionDirectory);
                // showCommand is true only for a file under that area; allowing the operation also
                // needs the symlink and sandbox check to pass.
                showCommand = (copyFileArea != null) && ResilientPath.IsChildOf(editorFileName, copyFileArea);

                return (showCommand) ? 
                    HasNoSymlinkParentOrTargetIsInSandbox(editorFileName) : false;
            }

            return false;
        }

        bool IsRemote(string fileName)
        {
            // For example, with a temp path of C:\Temp\, files under C:\Temp\.jazz count as
            // remote.
            string remoteWorkspaceDir = ResilientPath.Combine(Path.GetTempPath(), ".jazz");
            return ResilientPath.IsChildOf(fileName, remoteWorkspaceDir);
        }

        /// <summary>
        /// Returns the name of the solution file.
        /// </summary>
        /// <returns>The name of the solution file.</returns>
        public String GetSolutionFileName()
        {
            // Returns null when GetSolutionInfo fails.
            IVsSolution pSolution = (IVsSolution)GetService(typeof(SVsSolution));
            String pbstrSolutionDirectory; // The full path of the directory where the solution is.
            String pbstrSolutionFile; // The full path of the solution file.  This may be null.
            String pbstrUserOptsFile; // The full path of the solution user options file.  This may be null.
            if (pSolution.GetSolutionInfo(out pbstrSolutionDirectory, out pbstrSolutionFile, out pbstrUserOptsFile) == VSConstants.S_OK)
            {
                return pbstrSolutionFile;
            }
            return null;
        }
        
        /// <summary>
        /// Returns the directory of the solution.
        /// </summary>
        /// <returns>The directory of the solution.</returns>
        public String GetSolutionDirectory()
        {
            IVsSolution pSolution = (IVsSolution)GetService(typeof(SVsSolution));
            String pbstrSolutionDirectory; // The full path of the directory where the solution is.
            String pbstrSolutionFile; // The full path of the solution file.  This may be null.
            String pbstrUserOptsFile; // The full path of the solution user options file.  This may be null.
            if (pSolution.GetSolutionInfo(out pbstrSolutionDirectory, out pbstrSolutionFile, out pbstrUserOptsFile) == VSConstants.S_OK)
            {
                return pbstrSolutionDirectory;
            }
            return null;
        }

        /// <summary>
        /// Return the set of unique in-sandbox projects that are associated with the currently selected items.
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetProjectsForSelectedItems()
        {
            // A null selection gives null, not an empty set; callers must tell the two apart.
            IList<VSITEMSELECTION> selectedNodes = GetSelectedNodes();
            if (selectedNodes == null)
            {
                return null;
            }

            HashSet<string> loadedProjects = new HashSet<string>();
            foreach (VSITEMSELECTION selectedNode in selectedNodes)
            {
                IVsSccProject2 pscp2Project = selectedNode.pHier as IVsSccProject2;
                if (pscp2Project != null)
                {
                    // Stores the project's directory, not the file, so projects in the same folder
                    // collapse into one entry. The default comparer is ordinal, so paths that
                    // differ only in case stay separate.
                    string projectFileName = GetProjectFileName(pscp2Project, false);
                    if (projectFileName != null)
                    {
                        projectFileName = ResilientPath.GetDirectoryName(projectFileName);
                        loadedProjects.Add(projectFileName);
                    }
                }
                else
                {
                    // Non-SCC nodes, such as the solution node, map to the solution directory.
                    string solutionDir = GetSolutionDirectory();
                    if (solutionDir != null)
                    {
                        loadedProjects.Add(ResilientPath.GetResilientPath(solutionDir));
                    }
                }
            }
            return loadedProjects;
        }

        /// <summary>
        /// Returns the path of a project.  If checkExists is set to true, checks if the path exists and 
        /// returns null if it doesn't.
        /// </summary>
        public string GetProjectFileName(IVsSccProject2 pscp2Project, bool checkExists)
        {
            IVsHierarchy pvsh = (IVsHierarchy)pscp2Project;
            IVsProject pvsp = (IVsProject)pscp2Project;

            // Getting the name of the physical files.
            // A project item can have zero, one or several associated physical files.
            IList<string> files = GetNodeFiles(pscp2Project, (uint)VSConstants.VSITEMID.Root);

            if (files.Count > 0 && files[0] != null && files[0].Length > 0)
            {
                string path = files[0];
                // With checkExists false, the first non-empty path is returned even if nothing is
                // on disk.
                if (!checkExists || (checkExists && ResilientPath.Exists(path)))
                {
                    return path;
                }
            }

            //If for some reason the file path can't be obtained from SCC interface methods, try via IVsProject interface.
            string csProjectMkDocument;
            if (pvsp.GetMkDocument((uint)VSConstants.VSITEMID.Root, out csProjectMkDocument) == VSConstants.S_OK)
            {
                if ((csProjectMkDocument != null) && (csProjectMkDocument.Length > 0))
                {
                    if (!checkExists || (checkExists && ResilientPath.Exists(csProjectMkDocument)))
                    {
                        return csProjectMkDocument;
                    }
                }
            }

            // This is the last fallback and may return null.
            return GetProjectFileName(pvsh, checkExists);
        }

        /// <summary>
        /// Returns the path of a project without checking whether it exists.
        /// </summary>
        public string GetProjectFileName(IVsSccProject2 pscp2Project)
        {
            return GetProjectFileName(pscp2Project, false);
        }


        /// <summary>
        /// Returns the project name as stored in the solution file.
        /// </summary>
        public String GetProjectFileName(IVsHierarchy hierProject, bool checkExists)
        {
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));

            // Start by trying this with GetUniqueNameOfProject.  For project
            // types (like C# and VB) that don't really do sandbox things, the
            // name given will be the ProjectFile element, which is either
            // absolute or relative to the solution directory.
            // For project types that do source control, the way to get
            // something useful is in Microsoft.VisualStudio.Shell.Interop.IVsSccProject.
            string uniqueName;
            if (solution.GetUniqueNameOfProject(hierProject, out uniqueName) == VSConstants.S_OK && uniqueName != null && uniqueName.Length > 0)
            {
                // Check if the path is actually absolute.
                if (uniqueName.Length > 2 && uniqueName[1] == ':' && (!checkExists || (checkExists && ResilientPath.Exists(uniqueName))))
                {
                    return uniqueName;
                }
                string sdir, sfile, sopts;
                if (solution.GetSolutionInfo(out sdir, out sfile, out sopts) == VSConstants.S_OK)
                {
                    // For example, solution directory C:\src and unique name App\App.csproj give
                    // C:\src\App\App.csproj.
                    uniqueName = ResilientPath.Combine(sdir, uniqueName);
                    uniqueName = ResilientPath.GetFullPath(uniqueName);
                    if (!checkExists || (checkExists && ResilientPath.Exists(uniqueName)))
                    {
                        return uniqueName;
                    }
                }
            }

            // If we didn't get that, then this must be something using IVsSccProject2.
            // We can get the name using a normal call to GetCanonicalName with
            // VSITEMID_ROOT.
            string project;
            // The canonical name of the root is the last attempt. The result is null when every
            // source fails or, with checkExists true, when no candidate exists.
            if (hierProject.GetCanonicalName((uint)VSConstants.VSITEMID.Root, out project) == VSConstants.S_OK)
            {
                if (!checkExists || (checkExists && ResilientPath.Exists(project)))
                {
                    return project;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the project name as stored in the solution file.
        /// </summary>
        public string GetProjectFileName(IVsHierarchy hierProject)
        {
            return GetProjectFileName(hierProject, false); ;
        }

		/// <summary>
		/// Returns the directory for the given path: the path itself if it is a directory,
		/// otherwise its parent directory.
		/// </summary>
		/// <param name="projectName">A path to the directory or a file that is contained in a project</param>
		/// <returns>The directory of the path</returns>
		public String GetProjectDirectory(string projectName)
		{
			// An existing directory is returned unchanged. Anything else, even a missing path,
			// gives its parent, so C:\src\App\App.csproj gives C:\src\App.
			if (Directory.Exists(projectName))
			{
				return projectName;
			}
			else
			{
				return ResilientPath.GetDirectoryName(projectName);
			}
		}

        private void DebugWalkingNode(IVsHierarchy pHier, UInt32 itemid)
        {
        }

        /// <summary>
        /// Get the hierarchy of files under a particular top level folder
        /// </summary>
        /// <param name="pHier"></param>
        /// <returns></returns>
        private IList<UInt32> GetProjectItems(IVsHierarchy pHier)
        {
            return GetProjectItems(pHier, (uint)VSConstants.VSITEMID.Root);
        }
        
        /// <summary>
        /// Breadth-first walk: results holds containers still to expand, and folderQueue collects
        /// the output. Each container is listed when dequeued and each leaf when first seen, so
        /// root R with leaf a and folder F holding b yields R, a, F, b.
        /// </summary>
        private IList<UInt32> GetProjectItems(IVsHierarchy pHier, UInt32 startItemid)
        {
            List<UInt32> folderQueue = new List<UInt32>();
            Queue<UInt32> results = new Queue<UInt32>();

            results.Enqueue(startItemid);

            while (results.Count > 0)
            {
                UInt32 start = results.Dequeue();
                folderQueue.Add(start);
                DebugWalkingNode(pHier, start);
                
                Object pvar = null;

                // If the first child cannot be read, the item is treated as having no children.
                if (pHier.GetProperty(start, (int)__VSHPROPID.VSHPROPID_FirstChild, out pvar) == VSConstants.S_OK)
                {
                    // Item ids come back boxed as int, so they are unboxed as int and then
                    // reinterpreted; unboxing straight to uint would throw. VSITEMID.Nil is
                    // 0xFFFFFFFF, which arrives as -1 and becomes Nil again after the cast.
                    uint current = (uint)((int)pvar);
                    while (current != (uint)VSConstants.VSITEMID.Nil)
                    {
                        DebugWalkingNode(pHier, current);
                        // Walk the sibling chain and the siblings's children
                        if ((pHier.GetProperty(current, (int)__VSHPROPID.VSHPROPID_Expandable, out pvar) == VSConstants.S_OK && (int)pvar != 0)
                            || (pHier.GetProperty(current, (int)__VSHPROPID2.VSHPROPID_Container, out pvar) == VSConstants.S_OK && (bool)pvar))
                        {
                            // Expandable or container items are queued to be walked. The casts
                            // assume Expandable is boxed as int and Container as bool.
                            results.Enqueue(current);
                        }
                        else
                        {
                            // Leaves go straight to the output without further queries.
                            folderQueue.Add(current);
                        }

                        // Get next sibling.
                        if (pHier.GetProperty(current, (int)__VSHPROPID.VSHPROPID_NextSibling, out pvar) != VSConstants.S_OK)
                        {
                            // A failed sibling lookup ends this level; any siblings after it are
                            // not listed.
                            break;
                        }
                        current = (uint)((int)pvar);
                    }
                }
            }
            return folderQueue;
        }

        public IList<string> GetProjectFiles(IVsSccProject2 pscp2Project)
        {
            return GetProjectFiles(pscp2Project, (uint)VSConstants.VSITEMID.Root);
        }
    }
}
