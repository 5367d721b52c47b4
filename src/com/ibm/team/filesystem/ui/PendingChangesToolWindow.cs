/*
 * Hosts the pending-changes WPF control in a Visual Studio tool window and connects the control's
 * requests to solution and source-control work. The constructor builds the control and hands it
 * delegates for filtering, unloading, reloading and sharing projects, plus a way to reach the
 * package's IScmFunctions. It also subscribes to caption events, and the handler rebuilds the
 * window title from each event and the static filter counters on FilterItem. The project
 * operations match file paths against projects by their project file names, then act through the
 * solution service or IScmFunctions. FilterProjects, ReloadProjects and ShareProjects rely on the
 * hosting package implementing IScmFunctions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using System.Windows.Forms.Integration;
using System.Runtime.InteropServices;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.client.dilemma;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The shell finds this pane type by this GUID, so it must stay the same as any registration
    /// that refers to it.
    /// </summary>
    [Guid("58219067-9764-401e-9172-9e7fc40abc1a")]
    public class PendingChangesToolWindow : WpfToolWindowPane
    {
        private ElementHost host;
        private PendingChangesControl pendingChangesControl;
        /// <summary>
        /// Returns the control created in the constructor, so it is set for the whole life of the
        /// window.
        /// </summary>
        public PendingChangesControl PendingChangesView
        {
            get
            {
                return this.pendingChangesControl;
            }
        }

        public PendingChangesToolWindow()
            : base(null)
        {
            Caption = FilesystemUIResources.PendingChangesToolWindowTitle;
            this.BitmapResourceID = 501;
            this.BitmapIndex = 1;

            //Hook up the userControl.

            pendingChangesControl = new PendingChangesControl();
            pendingChangesControl.InitializeFilters();

            // These delegates let the control ask for project operations without touching shell
            // services itself; each one routes to a private method of this window.
            pendingChangesControl.FilterProjects = new FilterProjectsDelegate(this.FilterProjects);
            pendingChangesControl.UnloadProjects = new UnloadProjectsDelegate(this.UnloadProjects);
            pendingChangesControl.ReloadProjects = new ReloadProjectsDelegate(this.ReloadProjects);
            pendingChangesControl.ShareProjects = new ShareProjectsDelegate(this.ShareProjects);
            pendingChangesControl.GetIScmFunctions = new PendingChangesControl.IScmFunctionsDelegate(this.GetIScmFunctions);

            pendingChangesControl.CaptionUpdate += new EventHandler<CaptionUpdateArgs>(pendingChangesControl_CaptionUpdate);

            Content = pendingChangesControl;
        }

        /// <summary>
        /// Builds the title in one of three forms: an in-progress update message, the event's
        /// description with an optional filter note, or the bare title.
        /// </summary>
        void pendingChangesControl_CaptionUpdate(object sender, CaptionUpdateArgs e)
        {

            if (e.ScheduledUpdates)
            {
                Caption = string.Format(FilesystemUIResources.PendingChangesToolWindowTitleWithCaption, FilesystemUIResources.PendingChangesToolWindowTitle, FilesystemUIResources.PendingChangesUpdate);
            }
            else
            {
                if (!string.IsNullOrEmpty(e.Description))
                {
                    string filterText = null;
                    // The note appears only while filtering is on and at least one component is
                    // hidden. A count of 1 uses the singular message; a count of 3 formats the
                    // plural message with 3.
                    if (FilterItem.isFilterOn &&  FilterItem.FilteredItemsCount > 0)
                    {
                        filterText = (FilterItem.FilteredItemsCount == 1) ? FileSystemUILibraryConstants.OneFilteredComponentsMessage :
                                        string.Format(FileSystemUILibraryConstants.MultipleFilteredComponentsMessage, FilterItem.FilteredItemsCount);
                    }

                    Caption = string.Format(FilesystemUIResources.PendingChangesToolWindowTitleWithCaption, FilesystemUIResources.PendingChangesToolWindowTitle, e.Description);
                    if (!string.IsNullOrEmpty(filterText))
                    {
                        Caption += " " + filterText;
                    }
                }
                else
                {
                    // An empty description resets the title and drops any filter note, even while
                    // a filter is active.
                    Caption = FilesystemUIResources.PendingChangesToolWindowTitle;
                }
            }
        }

        /// <summary>
        /// Serves callers that need only the matched paths and not the project map.
        /// </summary>
        private IList<string> FilterProjects(IList<string> fileList)
        {
            Hashtable hierarchyMap;
            return FilterProjects(fileList, out hierarchyMap);
        }

        /// <summary>
        /// Returns the OS paths of loaded controllable projects whose project file appears in
        /// fileList. The result follows project order, not input order. Inputs that match no loaded
        /// project are dropped. The out map gets each matched project as a key with the value true.
        /// </summary>
        private IList<string> FilterProjects(IList<string> fileList, out Hashtable hierarchyMap)
        {
            IList<string> filteredProjects = new List<string>();
            hierarchyMap = new Hashtable();
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;

            IList<string> osFileList = new List<string>();
            foreach (string jsFile in fileList)
            {
                // Paths that fail repository-path validation are skipped without any error.
                if (ResilientPath.ValidateRepositoryPath(jsFile))
                {
                    //convert to OS files
                    string osFile = fsClient.GetOSPath(SyncCache.Instance.GetCopyFileArea(), jsFile, null);
                    // A file listed twice is converted only once, so a project cannot be matched
                    // twice through duplicate inputs.
                    if (!osFileList.Contains(osFile))
                    {
                        osFileList.Add(osFile);
                    }
                }
            }

            IScmFunctions ScmFunctions = this.Package as IScmFunctions;
            IList<IVsSccProject2> allProjects = ScmFunctions.GetLoadedControllableProjects();
            foreach (IVsSccProject2 loadedControllableProject in allProjects)
            {
                string loadedprojectFileName = ScmFunctions.GetProjectFileName(loadedControllableProject);

                foreach (string osFiles in osFileList)
                {
                    if (ResilientPath.Equals(loadedprojectFileName, osFiles))
                    {
                        filteredProjects.Add(osFiles);
                        hierarchyMap[loadedControllableProject] = true;
                        // Stops at the first matching path, so each project adds at most one
                        // entry.
                        break;
                    }
                }
            }

            return filteredProjects;
        }

        /// <summary>
        /// Finds each project by its unique name and unloads it. ThrowOnFailure throws on the first
        /// failing project, so earlier projects stay unloaded and later ones are not touched.
        /// </summary>
        private void UnloadProjects(IList<string> projectFileList)
        {
            IVsSolution solution = GetService(typeof(SVsSolution)) as IVsSolution;

            IVsHierarchy hierarchy;
            foreach (string projectFileName in projectFileList)
            {
                ErrorHandler.ThrowOnFailure(solution.GetProjectOfUniqueName(projectFileName, out hierarchy));
                ErrorHandler.ThrowOnFailure(solution.CloseSolutionElement((uint)__VSSLNCLOSEOPTIONS.SLNCLOSEOPT_UnloadProject, hierarchy, 0));
            }
        }

        /// <summary>
        /// Forces Solution Explorer to exist and shows it. It then walks the loaded projects, and
        /// for each one whose file name is in projectFileList, selects its root and sends command
        /// 412 of the standard command set. That command acts on the current selection, so the
        /// select step must come first.
        /// </summary>
        private void ReloadProjects(IList<string> projectFileList)
        {
            IVsUIShell win = GetService(typeof(SVsUIShell)) as IVsUIShell;
            IVsSolution solution = GetService(typeof(SVsSolution)) as IVsSolution;
            IVsWindowFrame solutionExplorer = null;
            IVsUIHierarchyWindow hierarchyWindow = null;

            Guid solutionExplorerGuid = new Guid(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            if (win != null && win.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref solutionExplorerGuid, out solutionExplorer) == VSConstants.S_OK)
            {
                object o;
                solutionExplorer.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out o);
                hierarchyWindow = o as IVsUIHierarchyWindow;
            }
            if (solutionExplorer != null)
            {
                solutionExplorer.Show();
            }

            // Without Solution Explorer's hierarchy window nothing can be selected, so the method
            // returns without acting.
            if (solution != null && hierarchyWindow != null)
            {
                IEnumHierarchies projects = null;
                Guid guidEnum = Guid.Empty;
                const uint EXF_LOADEDINHIERARCHY = 2; //the project is loaded
                solution.GetProjectEnum(EXF_LOADEDINHIERARCHY, ref guidEnum, out projects);

                IVsHierarchy[] hierarchy = new IVsHierarchy[1];
                uint fetched = 0;

                IScmFunctions ScmFunctions = this.Package as IScmFunctions;

                IOleCommandTarget commandDispatcher = GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SUIHostCommandDispatcher)) as IOleCommandTarget;
                Guid cmdGroup = VSConstants.GUID_VSStandardCommandSet97;
                // Fetches one hierarchy per call into the single-slot array and stops when the
                // enumerator reports no more.
                while (projects.Next(1, hierarchy, out fetched) == VSConstants.S_OK && fetched == 1)
                {
                    foreach(string projectFileName in projectFileList)
                    {
                        //check if the file is in filteredItems
                        string chashProjectFileName = ScmFunctions.GetProjectFileName(hierarchy[0]);

                        if (ResilientPath.Equals(projectFileName, chashProjectFileName))
                        {
                            IVsUIHierarchy uiHierarchy = hierarchy[0] as IVsUIHierarchy;
                            hierarchyWindow.ExpandItem(uiHierarchy, VSConstants.VSITEMID_ROOT, EXPANDFLAGS.EXPF_SelectItem);
                            commandDispatcher.Exec(ref cmdGroup, 412u, 0, IntPtr.Zero, IntPtr.Zero);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the hierarchy map from FilterProjects goes to AddProjectsToSourceControl, so
        /// projects that are not loaded and controllable are left out.
        /// </summary>
        private void ShareProjects(IList<string> fileList)
        {
             Hashtable hierarchyMap;
             IList<string> actualFileList = FilterProjects(fileList, out hierarchyMap);
             IScmFunctions ScmFunctions = this.Package as IScmFunctions;
             ScmFunctions.AddProjectsToSourceControl(hierarchyMap);
        }
        /// <summary>
        /// Gives the control the package's source-control functions, or null when the package does
        /// not implement IScmFunctions.
        /// </summary>
        private IScmFunctions GetIScmFunctions()
        {
            return this.Package as IScmFunctions;
        }
    }
}
