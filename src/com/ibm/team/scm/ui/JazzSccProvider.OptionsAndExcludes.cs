using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel.Design;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.options;
using Microsoft.Win32;
using com.ibm.team.scm.common;
using System.Collections;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using EnvDTE;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.changesummary;
using com.ibm.team.process.common;
using com.ibm.team.filesystem.common;
using System.Reflection;
using System.Windows.Forms;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.options;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.feeds;

namespace com.ibm.team.scm.ui
{
    public sealed partial class JazzSccProvider : Package,
        IHistoryViewPackage,
        IChangeSetExplorerViewProvider,
        SChangeSetExplorerViewProvider,
        IJazzScmSearchProvider,
        ISearchViewProvider,
        IScmFunctions,
        IVsPersistSolutionProps,
        IVsPersistSolutionOpts,
        IVsPackageDynamicToolOwner,
        IFeedsListener,
        ISandboxToolWindowProvider,
        SSandboxToolWindowProvider,
        IVsShellPropertyEvents,
        IRepositoryFileBrowserToolWindowProvider,
        SRepositoryFileBrowserToolWindowProvider,
        IDocumentOpenServiceProvider,
        SDocumentOpenServiceProvider,
        IRepositoryFileBrowserView,
        IPendingChangesViewProvider,
        IChangeSummaryViewProvider,
        SChangeSummaryToolWindowProvider,
        IPortEditorViewProvider,
        IGraphicalBaselineViewProvider,
        IScriptingMediatorProvider
    {
       
        /// <summary>
        /// Gets the set of files in the project of the passed VS Hierarchy and the passed item ID.
        /// The returned files are NOT normalized (with forward slashes), so callers need to normalize them
        /// as required.
        /// </summary>
        /// <param name="pscp2Project">The project of the controlled project whose files are to be retrieved.</param>
        /// <param name="startItemId">The Visual Studio item ID from which to start discovering files.
        ///  This MUST be the ID of an item in the passed project.</param>
        /// <returns>A list of the project files as an array of rooted file paths.</returns>
        public IList<string> GetProjectFiles(IVsSccProject2 pscp2Project, uint startItemId)
        {
            //find the project files and their nested items

            IList<string> files = new List<string>();

            // Each item ID from the hierarchy walk is expanded into its own files, and they are
            // appended in walk order. Duplicates are not removed, so a file reachable from two
            // nodes appears twice.
            IVsHierarchy hier = (IVsHierarchy)pscp2Project;
            IList<uint> projectItems = GetProjectItems(hier, startItemId);
            IList<string> nodeFiles;
            foreach (uint itemId in projectItems)
            {
                nodeFiles = GetNodeFiles(pscp2Project, itemId);
                foreach (string file in nodeFiles)
                {
                    files.Add(file);
                }
            }
            
            return files;
        }

        /// <summary>
        /// Returns true if we are in command line mode 
        /// </summary>
        /// <returns></returns>
        public bool InCommandLineMode()
        {
            // The override variable is checked before the shell is asked. When it is set to "TRUE"
            // (in any letter case), the method reports interactive mode even if the shell property
            // says otherwise.
            String cmdlm = Environment.GetEnvironmentVariable("RTC_VS_ICMDLM");
            if (!string.IsNullOrEmpty(cmdlm) && string.Equals(cmdlm, "TRUE", System.StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // If the shell service is unavailable, as in a host without a shell, the method treats
            // the IDE as interactive rather than throwing.
            IVsShell vsShell = (IVsShell)GetService(typeof(SVsShell));
            object value = null;
            //When loading Visual Studio from the command line, this property will have been set 
            //by the package load key, telling the shell that when it is ready to enter interactive mode
            //do so in command line mode.  This means that the IDE is entering the interactive state 
            //without showing any UI, so there can be no background util shell threads running in THIS process space.
            if (vsShell != null)
            {
                // The shell property returns S_OK with a boolean value. When the call fails, the
                // value is not read and the method falls through to false.
                int hr = vsShell.GetProperty(-9022, out value);
                if (hr == VSConstants.S_OK && (bool)value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether a project is a solution folder
        /// </summary>        
        public bool IsSolutionFolderProject(IVsHierarchy pHier)
        {
            // Only hierarchies that expose IPersistFileFormat can be identified by class ID. Any
            // other hierarchy, and any failed GetClassID call, is reported as not a solution
            // folder.
            IPersistFileFormat persistFileFormat = pHier as IPersistFileFormat;
            Guid guidProjectID;
            if ((persistFileFormat != null)
                && (ErrorHandler.Succeeded(persistFileFormat.GetClassID(out guidProjectID))))
            {
                if (guidProjectID.CompareTo(guidSolutionFolderProject) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the solution folders
        /// </summary>
        /// <returns>
        /// A Hashtable with the list of IVsHierarchy objects for each solution folder present in the solution
        /// </returns>
        public Hashtable GetSolutionFoldersEnum()
        {
            Hashtable hashFolders = new Hashtable();
            IVsSolution solution = (IVsSolution)this.GetService(typeof(SVsSolution));
            Guid pguidProjectType = this.guidSolutionFolderProject;
            IEnumHierarchies projectsEnum;
            // EPF_MATCHTYPE restricts the enumeration to the project type passed by reference, so
            // only loaded solution folders are returned. A failed enumeration throws instead of
            // returning an empty table.
            ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref pguidProjectType, out projectsEnum));
            IVsHierarchy[] arrayHier = new IVsHierarchy[1];
            uint nFetched = 0;

            // Next returns S_OK (0) only while it fills the one-element buffer. The nFetched check
            // stops the loop at the end of the enumeration even if S_OK were returned with nothing
            // fetched.
            while (projectsEnum.Next(1, arrayHier, out nFetched) == 0 && nFetched == 1)
            {
                // The hierarchy objects themselves are the keys, and the value is always true, so
                // the table works as a set. Adding the same hierarchy twice keeps one entry.
                hashFolders[arrayHier[0]] = true;
            }
            return hashFolders;
        }

        /// <summary>
        /// Retrieves the SCC Provider Options from registry
        /// </summary>
        /// <returns>
        /// SccProvider Options
        /// </returns>
        /// <seealso>SccProviderOptions.cs</seealso>
        public ISccProviderOptions GetSccProviderOptions()
        {
            // In mock mode no package site is used, so a fresh page with default values is
            // returned instead of the page stored by the shell. The same pattern repeats in the
            // option getters below.
            if (!mock)
            {
                // The "as" cast yields null if the page type does not implement the interface, so
                // callers must allow for null.
                return GetDialogPage(typeof(SccProviderOptions)) as ISccProviderOptions;
            }
            return new SccProviderOptions();
        }

        /// <summary>
        /// Retrieves the Checkin Options from registry
        /// </summary>
        /// <returns>
        /// Checkin Options
        /// </returns>
        /// <seealso>CheckinOptions.cs</seealso>
        public ICheckinOptions GetCheckinOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(CheckinOptionsPage)) as ICheckinOptions;
            }
            return new CheckinOptionsPage();
        }

        /// <summary>
        /// Retrieves the Version Identifier Options from registry
        /// </summary>
        /// <returns>
        /// Version Identifier Options
        /// </returns>
        public IVersionIdentifierOptions GetVersionIdentifierOptions()
        {
            if (!mock)
            {
                return GetDialogPage(typeof(VersionIdentifierOptionsPage))
                    as IVersionIdentifierOptions;
            }
            return new VersionIdentifierOptionsPage();
        }

        /// <summary>
        /// Retrieves the History Options from registry
        /// </summary>
        /// <returns>
        /// History Options
        /// </returns>
        /// <seealso>HistoryOptions.cs</seealso>
        public IHistoryOptions GetHistoryOptions()
        {
            if (!mock)
            {
                return GetDialogPage(
                    typeof(HistoryOptionsPage)) as IHistoryOptions;
            }
            return new HistoryOptionsPage();
        }

        /// <summary>
        /// Retrieves the External Compare Options from registry
        /// </summary>
        /// <returns>
        /// External Compare Options
        /// </returns>
        /// <seealso>ExternalCompareOptions.cs</seealso>
        public IExternalCompareOptions GetExternalCompareOptions()
        {
            if (!mock)
            {
                return GetDialogPage(
                    typeof(ExternalCompareOptionsPage)) as
                            IExternalCompareOptions;
            }
            return new ExternalCompareOptionsPage();
        }

        /// <summary>
        /// Retrieves the AutoLock options from the registry.
        /// </summary>
        /// <see cref="com.ibm.team.scm.common.IAutoLockOptions"/>
        /// <returns> Auto Lock options.  
        /// </returns>
        public IAutoLockOptions GetAutoLockOptions()
        {
            if (!mock)
            {
                return GetDialogPage(
                    typeof(AutoLockOptionsPage)) as
                            IAutoLockOptions;
            }
            return new AutoLockOptionsPage();
        }

        public bool CanHandle(System.Collections.Generic.Dictionary<string, string> newsItemParms)
        {
            // The indexer throws KeyNotFoundException when the item has no "category" entry. Only
            // a present but null or empty value is treated as "not handled".
            return CanHandle(newsItemParms["category"]);
        }

        private bool CanHandle(string categoryItem)
        {
            if (string.IsNullOrEmpty(categoryItem))
            {
                return false;
            }
            foreach (string category in categories)
            {
                // The comparison is ordinal and case-sensitive, so a category that differs only in
                // letter case is not recognised.
                if (category.Equals(categoryItem))
                    return true;
            }
            return false;
        }

        public IList<Pattern> GetSolutionOnlyExcludeList(string sandbox, string sharedir)
        {
            //Default exclude patterns
            IList<Pattern> excludePatterns = new List<Pattern>();

            // The list was just created, so this count is always zero and the default ignores are
            // always added.
            if (excludePatterns.Count == 0)
            {
                foreach (string defaultIgnore in defaultIgnores)
                {
                    // Each default entry becomes a recursive directory pattern owned by the
                    // .jazzignore file at the root of the share. For example, a share at C:\ws\app
                    // gives the owner C:\ws\app\.jazzignore.
                    excludePatterns.Add(new Pattern(sandbox, defaultIgnore, "directory-recursive", sharedir, ResilientPath.Combine(sharedir, ".jazzignore")));
                }
            }

            return excludePatterns;
        }

        /// <summary>
        /// Returns a list of filter patterns for a list of projects.
        /// These patterns ignore the default ignore files/directories from each project (OutputPath, IntermediatePath).
        /// </summary>
        /// <param name="sandbox">The sandbox to which the list patterns apply.</param>
        /// <param name="sharedir">The share location to with to which the patterns apply.</param>
        /// <param name="projectList">A list of project files stored in the specified share directory.</param>
        /// <returns>A list of the patterns that ignore the OutputPath, IntermediatePath in each projects.</returns>
        public IList<Pattern> GetProjectsExcludeList(string sandbox, string sharedir, IList<string> projectList)
        {
            //Default exclude patterns
            IList<Pattern> excludePatterns = new List<Pattern>();

            // Passing true keeps only output folders at or below the share directory, because
            // patterns outside the share could not be written to its ignore file.
            foreach (string defaultIgnore in GetOutputPaths(sharedir, true, projectList))
            {
                // Each folder is ignored by its last path segment, as a local directory pattern.
                // For example, C:\ws\app\bin\Debug yields the name "Debug". The full path is kept
                // as the pattern's file path.
                excludePatterns.Add(new Pattern(sandbox, 
                    ResilientPath.GetFileName(defaultIgnore), //name
                    "directory-local", //pattern type
                    sharedir,  //configuration directory
                    defaultIgnore)); //file path
            }

            return excludePatterns;
        }

        /// <summary>
        /// Retrieves all defined output paths in the current solution.
        /// </summary>
        /// <returns>List of absolute paths of output directory.</returns>
        /// <param name="parentdir">The parent sandbox directory.</param>
        /// <param name="underdir">If True, only output path underneath the sandbox directory is returned.</param>
        /// <param name="projectList">A list of project files stored in the specified share directory.</param>
        private IList<string> GetOutputPaths(string parentdir, bool underdir, IList<string> projectList)
        {
            IList<string> outputPaths = new List<string>();

            DTE dteObj = GetService(typeof(DTE)) as DTE;
            if (dteObj != null)
            {
                Solution dteSolution = dteObj.Solution as Solution;
                foreach (Project dteProject in dteSolution.Projects)
                {
                    try
                    {
                        // A null project list means every project in the solution is examined.
                        // Otherwise only projects whose file name appears in the list are
                        // examined.
                        if (projectList == null || ResilientPath.Contains(projectList, dteProject.FileName))
                        {
                            // ignore output paths for the project if the project is an unload project
                            // we have no way of know the physical site it is in until it is loaded.
                            string fullPath = GetPathProperty(dteProject, FULL_PATH);
                            // Unloaded projects report no full path, so their physical location
                            // and relative output folders cannot be resolved and they are skipped.
                            if (string.IsNullOrEmpty(fullPath))
                            {
                                continue;
                            }

                            ConfigurationManager configMgr = dteProject.ConfigurationManager;
                            if (configMgr == null)
                                continue;
                            // Every configuration is visited, so both the Debug and the Release
                            // folders are ignored, not just the active configuration.
                            foreach (EnvDTE.Configuration config in configMgr)
                            {
                                string outputPath = GetPathProperty(dteProject,
                                                                    config,
                                                                    OUTPUT_PATH);
                                // ShouldAddToList drops duplicates, so configurations that share a
                                // folder add it only once.
                                if (!string.IsNullOrEmpty(outputPath) &&
                                        ShouldAddToList(outputPaths, outputPath, parentdir, underdir))
                                {
                                    outputPaths.Add(outputPath);
                                }

                                string intermediatePath = GetPathProperty(dteProject,
                                                                        config,
                                                                        INTERMEDIATE_PATH);
                                if (!string.IsNullOrEmpty(intermediatePath) &&
                                            ShouldAddToList(outputPaths, intermediatePath, parentdir, underdir))
                                {
                                    outputPaths.Add(intermediatePath);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, e.ToString());            
                    }
                }
            }
            return outputPaths;
        }

        private string GetPathProperty(Project project, string property)
        {
            try
            {
                // A missing property throws, and so does a null Value through ToString. Both cases
                // fold into a null result.
                return project.Properties.Item(property).Value.ToString() ;
            }
            catch
            {
                // Ignore errors for convenience, just return null
            }
            return null;
        }

        private string GetPathProperty(Project project, EnvDTE.Configuration configuration, string property)
        {
            try
            {
                string value = configuration.Properties.Item(property).Value.ToString();
                // Configuration paths such as "bin\Debug\" are relative to the project directory.
                // They are joined with the project's full path and normalised, so C:\ws\app\ plus
                // bin\Debug\ becomes C:\ws\app\bin\Debug\.
                if (ResilientPath.IsPathRooted(value) == false)
                {
                    string fullPath = GetPathProperty(project, FULL_PATH);
                    string rootedValue = ResilientPath.Combine(fullPath, value);
                    value = ResilientPath.GetFullPath(rootedValue);
                }
                return value ;
            }
            catch
            {
                // Ignore errors for convenience, just return null
            }
            return null;
        }

        /// <summary>
        /// Verifies that a given path is under the sandbox directory and is not already on the list.
        /// </summary>
        /// <param name="pathList">The destination list to insert new paths.</param>
        /// <param name="path">The paths that need to be added.</param>
        /// <param name="parentdir">The sandbox directory.</param>
        /// <param name="underdir">If True, only output path underneath the sandbox directory is returned.</param>
        /// <returns>True, if the given path needs to be added to the list. False, otherwise.</returns>
        private bool ShouldAddToList(IList<string> pathList, string path, string parentdir, bool underdir)
        {
            //We ignore output diretories that don't exists under the sandbox directory.
            if ((pathList.Contains(path) == false) && (underdir == false || (underdir == true && ResilientPath.IsSameOrChildOf(path, parentdir))))
            {
                return true;
            }
            return false;
        }

        private FileItemWrapper CreateFileItemWrapperObject(ResourcePropertiesDTO fileResource, string fileName)
        {
            FileItemWrapper returnFileWrapper = null;

            // The repository URL is looked up from the share's repository ID. The workspace and
            // component wrappers are built only from the share fields, with no server round trip
            // visible here.
            string repUrl = FilesystemClient.DefaultInstance.GetRepositoryUrl(fileResource.Share.RepositoryId);
            string contextItemId = fileResource.Share.ContextItemId;
            string contextName = fileResource.Share.ContextName;
            string compItemId = fileResource.Share.ComponentItemId;
            string compName = fileResource.Share.ComponentName;

            WorkspaceWrapper wsWrapper = new WorkspaceWrapper(repUrl, contextItemId, contextName, null, null, false);
            ComponentWrapper compWrapper = new ComponentWrapper(wsWrapper, compItemId, compName, null);

            returnFileWrapper = new FileItemWrapper(compWrapper, fileResource.ItemId, fileName , fileResource.StateId, null);

            return returnFileWrapper;
        }

        /// <summary>
        /// Returns true if the working copy file has no symlink parent or the symlink targets a working copy file.
        /// </summary>
        /// <param name="file">The working copy file containing the file to analyze.</param>
        /// <returns>true if the working copy file has no symlink parent or the symlink targets a working copy file.</returns>
        private bool HasNoSymlinkParentOrTargetIsInSandbox(string file)
        {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            // The current sandbox takes priority. The copy file area from the cache is used only
            // when no sandbox is current.
            string sandbox = client.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea(); // Default sandbox
            // if the sandbox is still NULL there is nothing to do
            if (sandbox == null)
                return true;

            return HasNoSymlinkParentOrTargetIsInSandbox(file, sandbox);
        }

        /// <summary>
        /// Returns true if the working copy file has no symlink parent or the symlink targets a working copy file.
        /// </summary>
        /// <param name="file">The working copy file containing the file to analyze.</param>
        /// <param name="sandbox">The working copy directory of the parent workspace.</param>
        /// <returns>true if the working copy file has no symlink parent or the symlink targets a working copy file.</returns>
        private bool HasNoSymlinkParentOrTargetIsInSandbox(string file, string sandbox)
        {
            string symlinkParent, symlinkTarget;
            // The check fails only when the file has a symlink parent whose target lies outside
            // the sandbox. A file with no symlink parent always passes.
            return !(SymbolicLinkUtil.GetSymlinkParent(file, sandbox, out symlinkParent) &&
                !SymbolicLinkUtil.HasSymlinkTargetWithinSandbox(symlinkParent, sandbox, out symlinkTarget));
        }

        /// <summary>
        /// Returns true if the none of the working copy files have a symlink parent or all symlinks target working copy files.
        /// </summary>
        /// <param name="files">The working copy files to analyze.</param>
        /// <returns>true if the none of the working copy files have a symlink parent or all symlinks target working copy files.</returns>
        private bool HasNoSymlinkParentOrTargetIsInSandbox(IList<string> files)
        {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            string sandbox = client.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea(); // Default sandbox
            // if the sandbox is still NULL there is nothing to do
            if (sandbox != null)
            {
                foreach (string file in files)
                {
                    if (!HasNoSymlinkParentOrTargetIsInSandbox(file, sandbox))
                        return false;
                }
            }
            return true;
        }

        public ChangeSetExplorerToolWindow GetToolWindow_ChangeSetExplorerView()
        {
            ToolWindowPane toolWindow = FindToolWindow(typeof(ChangeSetExplorerToolWindow), 0, true);
            // FindToolWindow is asked to create the window. A window of another type, or one
            // without a frame, means creation failed, and it is reported as a COM error.
            if (!(toolWindow is ChangeSetExplorerToolWindow) || (toolWindow.Frame == null))
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            // The pane is cached in the field before it is shown, so the cached reference is set
            // even when Show fails and throws.
            csToolWindow = (ChangeSetExplorerToolWindow)toolWindow;
            IVsWindowFrame windowsFrame = (IVsWindowFrame)toolWindow.Frame;
            ErrorHandler.ThrowOnFailure(windowsFrame.Show());
            return (ChangeSetExplorerToolWindow)toolWindow;
        }

        public ChangeSetExplorerView GetChangeSetExplorerView()
        {
            return GetToolWindow_ChangeSetExplorerView().UserControl;
        }

        public ChangeSummaryViewToolWindow GetChangeSummaryToolWindow()
        {
            ToolWindowPane toolWindow = FindToolWindow(typeof(ChangeSummaryViewToolWindow), 0, true);
            if (!(toolWindow is ChangeSummaryViewToolWindow) || (toolWindow.Frame == null))
            {
                throw new COMException(ScmUIResources.CanNotCreateWindow);
            }
            // As with the change set explorer, the pane is cached before Show can throw.
            m_csvToolWindow = (ChangeSummaryViewToolWindow)toolWindow;
            IVsWindowFrame windowsFrame = (IVsWindowFrame)toolWindow.Frame;
            ErrorHandler.ThrowOnFailure(windowsFrame.Show());
            return (ChangeSummaryViewToolWindow)toolWindow;
        }

        public ChangeSummaryView GetChangeSummaryView()
        {
            return GetChangeSummaryToolWindow().UserControl;
        }

        public SearchView GetSearchView()
        {
            return GetToolWindow_SearchView().GetSearchView();
        }

        public bool IsJazzScmActive()
        {
            return sccService.Active;
        }

        #region IVsPackageDynamicToolOwner Members

        /// <summary>
        /// Hide the history view while in full-screen mode. 
        /// </summary>
        /// <param name="rguidPersistenceSlot">The tool id.</param>
        /// <param name="pfShowTool">true if the tool should be shown.</param>
        /// <returns>0 if successful, non-zero otherwise</returns>
        public int QueryShowTool(ref Guid rguidPersistenceSlot, out int pfShowTool)
        {
            pfShowTool = 1;
            string id = rguidPersistenceSlot.ToString();
            // Only the history view's persistence slot is tested. Every other tool, and this one
            // outside full-screen mode, stays visible.
            if (id == "58219067-9764-401e-9172-9e7fc40abc1a")
            {
                IVsMonitorSelection selectionContext = GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;
                Guid guid = VSConstants.UICONTEXT_FullScreenMode;
                uint cookie;
                // The HRESULTs are ignored here. pfActive counts as active only when it equals 1.
                selectionContext.GetCmdUIContextCookie(
                    ref guid, out cookie);
                int pfActive;
                selectionContext.IsCmdUIContextActive(cookie, out pfActive);
                if (pfActive == 1)
                {
                    pfShowTool = 0;
                }
            }
            // S_OK is always returned, because the answer is carried in pfShowTool.
            return 0;
        }

        #endregion IVsPackageDynamicToolOwner Members

        public void HideAllToolWindows()
        {   
            HideToolWindow(typeof(HistoryViewToolWindow));
            HideToolWindow(typeof(SandboxExplorerToolWindow));
            HideToolWindow(typeof(PendingChangesToolWindow));
            HideToolWindow(typeof(RepositoryFileBrowserToolWindow));
            HideToolWindow(typeof(ChangeSetExplorerToolWindow));
            HideToolWindow(typeof(ChangeSummaryViewToolWindow));
            HideAllSearchWindows();
        }

        private void HideAllSearchWindows()
        {
            // Search windows are multi-instance, so every ID up to the number created is probed.
            // No window is created (create is false), and disposed panes are skipped.
            for (int i = 0; i < numJazzSearchToolWindowsCreated; i++)
            {
                ToolWindowPane toolWindow = FindToolWindow(typeof(JazzSearchToolWindow), i, false);
                if (toolWindow != null && toolWindow is JazzSearchToolWindow &&
                    !((JazzSearchToolWindow)toolWindow).IsToolWindowDisposed &&
                    toolWindow.Frame != null && toolWindow.Frame is IVsWindowFrame)
                {
                    IVsWindowFrame windowFrame = (IVsWindowFrame)toolWindow.Frame;
                    windowFrame.Hide();
                }
            }
        }

        public void HideToolWindow(Type toolWindowType)
        {
            // Only instance 0 is looked up, and create is false, so a window that was never opened
            // is not created just to be hidden.
            ToolWindowPane toolWindow = FindToolWindow(toolWindowType, 0, false);
            if (toolWindow != null && toolWindow.Frame != null && toolWindow.Frame is IVsWindowFrame)
            {
                IVsWindowFrame windowFrame = (IVsWindowFrame)toolWindow.Frame;
                windowFrame.Hide();
            }
        }

        public void AddProjectsToSourceControl(System.Collections.Hashtable hierarchyMap)
        {
            // Asking about the null hierarchy queries the solution itself, so an uncontrolled
            // solution means the whole solution is being added.
            bool solutionSelected = !sccService.IsProjectControlled(null);
            AddProjectsToSourceControl(solutionSelected, hierarchyMap);
        }

        private void AddProjectsToSourceControl(bool isSolutionSelected, System.Collections.Hashtable hierarchyMap)
        {
            Hashtable notControlledProjects = new Hashtable();
            if (isSolutionSelected == true)
            {
                // When the solution is selected, the caller's map is replaced by every loaded
                // controllable project, so the map that was passed in is ignored.
                hierarchyMap = GetLoadedControllableProjectsEnum();
            }
            foreach (IVsHierarchy key in hierarchyMap.Keys)
            {
                // Projects that are already controlled are filtered out, and only the rest are
                // passed on by reference. The service may change that table.
                if (!sccService.IsProjectControlled(key))
                {
                    notControlledProjects[key] = true;
                }
            }
            sccService.AddProjectsToSourceControl(ref notControlledProjects, isSolutionSelected);
        }
    }
}
