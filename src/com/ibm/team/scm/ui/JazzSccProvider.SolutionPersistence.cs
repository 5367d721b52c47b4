/*
 * Finds or opens repository file browser tool windows, saves and restores the solution's
 * source-control state, and decides whether source-control menu commands are shown and enabled.
 * Solution properties follow a callback sequence: QuerySaveSolutionProps reports whether there is
 * anything to save, SaveSolutionProps asks the persistence service to call back into
 * WriteSolutionProps, and on load ReadSolutionProps registers the provider and records the stored
 * bindings value. User options work the same way: SaveUserOptions and LoadUserOptions trigger
 * WriteUserOptions and ReadUserOptions, which write and read the unique names of offline
 * controlled projects. The QueryStatus handlers combine SetVisibility with selection checks and
 * SyncCache sync status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE80;
using EnvDTE;

using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.process.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.feeds;
using com.ibm.team.scm.ui.feeds;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.options;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.graphicalbaseline;


namespace com.ibm.team.scm.ui {
public sealed partial class JazzSccProvider
{
	public RepositoryFileBrowserToolWindow GetToolWindow_FileBrowser() {
		return GetToolWindow_FileBrowser(null);
	}

	/// <summary>
	/// Prefers a visible window whose input matches, then the first visible unpinned window, then a
	/// newly created one. Hidden windows are skipped. For example, with a count of 3, if window 0
	/// is pinned, window 1 is unpinned and window 2 matches, window 2 is returned. If nothing
	/// matches, window 1 is reused. If every window is pinned or hidden, window 3 is created and
	/// the count becomes 4.
	/// </summary>
	public RepositoryFileBrowserToolWindow GetToolWindow_FileBrowser(ParmsRepositoryFileBrowser input) {
		ToolWindowPane pane = null;
		RepositoryFileBrowserToolWindow available = null;
		for (int i = 0; i < repositoryBrowserToolWindowsCount; i++) {
			var tool = FindToolWindow(typeof(RepositoryFileBrowserToolWindow), i, false);
			if ((tool != null) && (tool.Frame != null) && (tool is RepositoryFileBrowserToolWindow)) {
				IVsWindowFrame frame = (IVsWindowFrame)tool.Frame;
				if (frame.IsVisible() == VSConstants.S_OK) {
					RepositoryFileBrowserToolWindow currentToolWindow = tool as RepositoryFileBrowserToolWindow;
					if (currentToolWindow.HasSameInput(input)) {
						pane = tool;
						break;
					} else if (available == null && !currentToolWindow.IsPinned) {
						available = currentToolWindow;
					}
				}
			}
		}
		if (pane == null) {
			// The post-increment uses the current count as the new window id, so later scans
			// include the new window.
			pane = available ?? FindToolWindow(typeof(RepositoryFileBrowserToolWindow), repositoryBrowserToolWindowsCount++, true);
		}
		// Creation can fail to produce a framed window of the expected type; that case is turned
		// into a COMException instead of a failed cast.
		if (!(pane is RepositoryFileBrowserToolWindow) || pane.Frame == null) {
			throw new COMException(ScmUIResources.CanNotCreateWindow);
		}
		RepositoryFileBrowserToolWindow window = (RepositoryFileBrowserToolWindow)pane;
		IVsWindowFrame windowFrame = (IVsWindowFrame)pane.Frame;
		// Showing the frame brings a reused window to the front as well; a failing HRESULT becomes
		// an exception.
		ErrorHandler.ThrowOnFailure(windowFrame.Show());
		return window;
	}

	private void RepositoryFileBrowser_BeforeQueryStatus(object sender, EventArgs e) {
		var myCommand = sender as OleMenuCommand;
		// Only Enabled is changed; visibility is left to its existing state.
		myCommand.Enabled = sccService.Active;
	}

	#region SandboxExplorer Code

	/// <summary>
	/// Opens or reuses a browser window as a side effect, using the same selection rules as
	/// GetToolWindow_FileBrowser.
	/// </summary>
	public RepositoryBrowserView GetFileBrowserView(ParmsRepositoryFileBrowser input) {
		var t = GetToolWindow_FileBrowser(input);
		return t.GetFileBrowserView();
	}

	#endregion SandboxExplorer Code

	#region Solution Properties Management

	public int OnProjectLoadFailure([In]IVsHierarchy pStubHierarchy, [In]string pszProjectName, [In]string pszProjectMk, [In]string pszKey) {
		return VSConstants.S_OK;
	}

	/// <summary>
	/// For an uncontrolled solution, a clean state reports QSP_HasNoProps so no section is written.
	/// A controlled solution reports QSP_HasNoDirtyProps, so its existing section is kept.
	/// </summary>
	public int QuerySaveSolutionProps([In] IVsHierarchy pHierarchy, [Out] VSQUERYSAVESLNPROPS[] pqsspSave) {
		if (!sccService.IsProjectControlled(null)) {
			pqsspSave[0] = solutionHasDirtyProps ? VSQUERYSAVESLNPROPS.QSP_HasDirtyProps : VSQUERYSAVESLNPROPS.QSP_HasNoProps;
		} else {
			pqsspSave[0] = SolutionHasDirtyProps ? VSQUERYSAVESLNPROPS.QSP_HasDirtyProps : VSQUERYSAVESLNPROPS.QSP_HasNoDirtyProps;
		}
		return VSConstants.S_OK;
	}

	public int SaveSolutionProps([In] IVsHierarchy pHierarchy, [In] IVsSolutionPersistence pPersistence) {
		if (sccService.IsProjectControlled(pHierarchy)) {
			// The first argument is the pre-load flag. Persistence then calls WriteSolutionProps
			// with strSolutionPersistanceKey.
			pPersistence.SavePackageSolutionProps(1, null, this, strSolutionPersistanceKey);
		}
		// The dirty flag is cleared even when the project isn't controlled and nothing was saved.
		SolutionHasDirtyProps = false;
		return VSConstants.S_OK;
	}

	public int WriteSolutionProps([In] IVsHierarchy pHierarchy, [In] string pszKey, [In] IPropertyBag pPropBag) {
		bool isControlled = sccService.IsProjectControlled(null);
		String _isControlled = isControlled.ToString();
		object _IsControlledCompatible = _isControlled;
		// The flag is stored as bool.ToString() text, which ReadSolutionProps compares against
		// true.ToString().
		pPropBag.Write(strSolutionControlledProperty, ref _IsControlledCompatible);
		if (isControlled) {
			String _bindingsCompatible = "<Solution Location In Database>"; //no need to store the actual solution location yet
			object bindingsCompatible = _bindingsCompatible;
			pPropBag.Write(strSolutionBindingsProperty, ref bindingsCompatible);
		}
		return VSConstants.S_OK;
	}

	public int ReadSolutionProps([In] IVsHierarchy pHierarchy, [In] string pszProjectName, [In] string pszProjectMk, [In] string pszKey, [In] int fPreLoad, [In] IPropertyBag pPropBag) {
		// Only the section written under our own key is handled. Registering the provider makes
		// this package the solution's source-control provider while it loads.
		if (strSolutionPersistanceKey.CompareTo(pszKey) == 0) {
			IVsRegisterScciProvider regSccProv = (IVsRegisterScciProvider)GetService(typeof(IVsRegisterScciProvider));
			regSccProv.RegisterSourceControlProvider(GuidList.guidSccProvider);
			object result;
			pPropBag.Read(strSolutionControlledProperty, out result, null, 0, null);
			// The bindings property is read only when the stored flag text equals true.ToString();
			// otherwise LoadingControlledSolutionLocation is left unchanged.
			if (result.ToString().CompareTo(true.ToString()) == 0) {
				pPropBag.Read(strSolutionBindingsProperty, out result, null, 0, null);
				sccService.LoadingControlledSolutionLocation = result.ToString();
			}
		}
		return VSConstants.S_OK;
	}

	#endregion Solution Properties Management

	#region Solution User Options Management

	/// <summary>
	/// User options are written only when AnyItemsUnderSourceControl reports a positive count, so a
	/// solution with no controlled items gets no section.
	/// </summary>
	public int SaveUserOptions([In] IVsSolutionPersistence pPersistence) {
		int doesSolutionContainFilesUnderSourceControl = 0;
		sccService.AnyItemsUnderSourceControl(out doesSolutionContainFilesUnderSourceControl);
		if (doesSolutionContainFilesUnderSourceControl > 0) {
			pPersistence.SavePackageUserOpts(this, strSolutionUserOptionsKey);
		}
		return VSConstants.S_OK;
	}

	public int WriteUserOptions([In] IStream pOptionsStream, [In] string pszKey) {
		Hashtable controlledProjectsSerializableStructure = new Hashtable();
		IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));

		Hashtable loadedControllableProjects = GetLoadedControllableProjectsEnum();
		
		// The solution itself is added as a hierarchy so its own offline status is saved too;
		// keying the Hashtable by hierarchy prevents duplicates.
		IVsHierarchy solutionHierarchy = (IVsHierarchy)GetService(typeof(SVsSolution));
		loadedControllableProjects[solutionHierarchy] = true;

		foreach (IVsHierarchy loadedProject in loadedControllableProjects.Keys) {
			string sProjectName;
			// Only projects that are both controlled and offline are recorded, by the unique name
			// that ReadUserOptions later resolves with GetProjectOfUniqueName.
			if (sccService.IsProjectControlled(loadedProject) && sccService.IsProjectOffline(loadedProject) && solution.GetUniqueNameOfProject(loadedProject, out sProjectName) == VSConstants.S_OK) {
				controlledProjectsSerializableStructure[sProjectName] = true;
			}
		}

		using (Stream stream = new DataStreamFromComStream(pOptionsStream)) {
			// Store the names of the offline projects into the solution user file.
			BinaryWriter writer = new BinaryWriter(stream);
			// The layout is an Int32 count followed by that many length-prefixed strings. For
			// example, two offline projects give 2, then each name.
			writer.Write(controlledProjectsSerializableStructure.Count);
			foreach (string projectName in controlledProjectsSerializableStructure.Keys) {
				writer.Write(projectName);
			}
			// Flushing pushes buffered bytes into the COM stream wrapper before it is disposed,
			// since the writer itself is never disposed.
			writer.Flush();
			return VSConstants.S_OK;
		}
	}

	public int LoadUserOptions([In] IVsSolutionPersistence pPersistence, [In] uint grfLoadOpts) {
		// Persistence calls back into ReadUserOptions for the strSolutionUserOptionsKey section.
		pPersistence.LoadPackageUserOpts(this, strSolutionUserOptionsKey);
		return VSConstants.S_OK;
	}

	public int ReadUserOptions([In] IStream pOptionsStream, [In] string pszKey) {
		DataStreamFromComStream stream = new DataStreamFromComStream(pOptionsStream);
		Hashtable controlledProjectsSerializableStructure = new Hashtable();
		// An empty stream leaves the set empty, so no project's status is changed.
		if (stream.Length > 0) {
			try {
				BinaryReader reader = new BinaryReader(stream);
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++) {
					controlledProjectsSerializableStructure[reader.ReadString()] = true;
				}
			} catch (IOException) {
				controlledProjectsSerializableStructure.Clear();
			} catch (FormatException) {
				controlledProjectsSerializableStructure.Clear();
			}
		}

		//Go through the projects and flag those that used to offline
		IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
		foreach (Object o in controlledProjectsSerializableStructure.Keys) {
			string projectName = (string)o;
			IVsHierarchy project = null;
			if (solution.GetProjectOfUniqueName(projectName, out project) == VSConstants.S_OK && project != null) {
				// ToggleOfflineStatus flips the current status rather than setting it, so the
				// result depends on each project's status at this point in loading.
				sccService.ToggleOfflineStatus(project);
			}
		}
		return VSConstants.S_OK;
	}


	/// <param name="hash">A hash with <see cref="IVsHierarchy"/> objects on keys</param> 
	private bool IncludesUncontrolledProjects(Hashtable hash) {

		// Returns false as soon as any key is controlled, so the result is true only when every
		// key is uncontrolled. An empty hash gives true.
		foreach (IVsHierarchy hier in hash.Keys) {
			if (sccService.IsProjectControlled(hier)) {
				return false;
			}
		}
		return true;
	}

	#endregion Solution User Options Management

	#region Project Controlling

	/// <summary>
	/// Entries with a null pHier are dropped, so the result can be shorter than the service's list;
	/// order is preserved.
	/// </summary>
	public IList<IVsHierarchy> GetControlledProjectsContainingFile(string resource) {
		IList<VSITEMSELECTION> selectedItems = sccService.GetControlledProjectsContainingFile(resource);
		IList<IVsHierarchy> managedProjects = new List<IVsHierarchy>(selectedItems.Count);
		foreach (var item in selectedItems) {
			//found items can be both from managed and unmanaged project systems
			if (item.pHier != null) {
				managedProjects.Add(item.pHier);
			}
		}
		return managedProjects;
	}

	/// <summary>
	/// Uses the same filter as GetControlledProjectsContainingFile but keeps whole selections, so
	/// callers also get the itemid.
	/// </summary>
	public IList<VSITEMSELECTION> GetControlledProjectsInfoContainingFile(string resource) {
		IList<VSITEMSELECTION> selectedItems = sccService.GetControlledProjectsContainingFile(resource);
		IList<VSITEMSELECTION> managedProjects = new List<VSITEMSELECTION>(selectedItems.Count);
		foreach (var item in selectedItems) {
			//found items can be both from managed and unmanaged project systems
			if (item.pHier != null) {
				managedProjects.Add(item);
			}
		}
		return managedProjects;
	}

	#endregion Project Controlling


	#region Publish/Deliver UI

	private bool IsSelectionInControlledProjects() {
		return IsSelectionInControlledProjects(true);
	}

	/// <summary>
	/// Indicates whether any selected file lies
	/// within a controlled project
	/// </summary>
	private bool IsSelectionInControlledProjects(bool recurse) {
		// Stops at the first selected file that some controlled project contains. An empty
		// selection gives false.
		IList<String> selectedFiles = GetSelectedFilesInControlledProjects(recurse);
		foreach (String file in selectedFiles) {
			IList<VSITEMSELECTION> managedProjects = sccService.GetControlledProjectsContainingFile(file);
			if (managedProjects.Count > 0) {
				return true;
			}
		}
		return false;
	}

	#endregion Publish/Deliver UI

	#region _Queryx_Options

	public bool IsThereAnActiveSolution() {
		return sccService.Active && IsThereASolution();
	}

	/// <summary>
	/// Sets visible/enabled to true if there's an active solution and scm plugin is active
	/// sets visible/enabled to false if any of these fails
	/// </summary>
	/// <param name="cmd"></param>
	/// <returns>returns whether IsThereAnActiveSolution() == true</returns>
	private bool SetVisibility(OleMenuCommand cmd) {
		bool hasActiveSolution = IsThereAnActiveSolution();
		cmd.Visible = hasActiveSolution;
		if (!hasActiveSolution) {
			cmd.Enabled = false;
		}
		return hasActiveSolution;
	}

	private void QueryStatus_icmdCheckin(object sender, System.EventArgs e) {
		var myCommand = sender as OleMenuCommand;

		bool deliverEligible;
		bool checkinEligible = ShouldAllowScmOperation(true, false, out deliverEligible);
		// SetVisibility sets Visible first and then this overwrites it; the command shows only
		// when the selection is deliver-eligible, and enabling also needs check-in eligibility.
		myCommand.Visible = SetVisibility(myCommand) && deliverEligible;
		myCommand.Enabled = deliverEligible && checkinEligible;
	}

	private void QueryStatus_icmdCheckinAll(object sender, System.EventArgs e) {
		var myCommand = sender as OleMenuCommand;
		myCommand.Visible = IsJazzScmActive();
		if (myCommand.Visible) {
			// The current sandbox is preferred and the copy file area is the fallback; the command
			// is enabled only if either yields a non-empty path.
			string ws = FilesystemClient.DefaultInstance.CurrentSandbox ?? SyncCache.Instance.GetCopyFileArea();
			myCommand.Enabled = !string.IsNullOrEmpty(ws);
		} else {
			myCommand.Enabled = false;
		}
	}

	private void QueryStatus_icmdDeliver(object sender, System.EventArgs e) {
		var myCommand = sender as OleMenuCommand;

		bool deliverEligible;
		IList<String> selectedResources;
		bool deliverEligibility = ShouldAllowScmOperation(true, false, out deliverEligible, out selectedResources);

		bool outgoing = false;
		// Deliver is shown only when at least one selected resource has outgoing changes in
		// SyncCache.
		foreach (String file in selectedResources) {
			SyncInfo syncStatus = SyncCache.Instance.GetSyncStatus(file);
			if (syncStatus.Outgoing) {
				outgoing = true;
				break;
			}
		}
		// we must hide the Deliver menu command if it's NOT deliver eligible
		myCommand.Visible = outgoing && SetVisibility(myCommand) && deliverEligible != false;
		myCommand.Enabled = deliverEligible && deliverEligibility;
	}

	private void QueryStatus_icmdAddToSourceControl(object sender, System.EventArgs e) {
		var myCommand = sender as OleMenuCommand;
		if (!SetVisibility(myCommand)) {
			return;
		}

		IList<VSITEMSELECTION> projectNodes = GetSelectedNodes();

		bool multipleProjects;
		Hashtable hash = GetSelectedHierarchies(ref projectNodes, out multipleProjects);

		bool controlled = sccService.IsProjectControlled(null);
		// With multiple projects selected, the command depends on the solution-wide controlled
		// state. With a single project, it shows only when no selected hierarchy is controlled.
		// Visible and Enabled always match here.
		myCommand.Enabled = myCommand.Visible =
			multipleProjects
				? !controlled
				: IncludesUncontrolledProjects(hash);
	}

	private void QueryStatus_icmdDisconnectFromJazz(object sender, System.EventArgs e) {
		var myCommand = sender as OleMenuCommand;

		// When invoked from an editor, the command is hidden and disabled before any selection is
		// examined.
		if (IsScmOperationInvokedFromEditor()) {
			myCommand.Visible = myCommand.Enabled = false;
			return;
		}

		if (!SetVisibility(myCommand)) {
			return;
		}

		IList<VSITEMSELECTION> projectNodes = GetSelectedNodes();

		bool multipleProjects;
		Hashtable hash = GetSelectedHierarchies(ref projectNodes, out multipleProjects);

		bool controlled = sccService.IsProjectControlled(null);
		myCommand.Enabled = myCommand.Visible =
			multipleProjects
				? controlled
				: !IncludesUncontrolledProjects(hash);
	}

	private void QueryStatus_icmdPrevious(object sender, EventArgs e) {
		var myCommand = sender as OleMenuCommand;

		bool deliverEligible;
		// Same rule as check-in, but with the first eligibility argument set to false.
		bool checkinEligible = ShouldAllowScmOperation(false, false, out deliverEligible);
		myCommand.Visible = SetVisibility(myCommand) && deliverEligible;
		myCommand.Enabled = deliverEligible && checkinEligible;
	}

	private void QueryStatus_icmdRemoteFile(object sender, EventArgs e) {
		var myCommand = sender as OleMenuCommand;

		bool deliverEligible;
		// Same rule as the previous-version command.
		bool checkinEligible = ShouldAllowScmOperation(false, false, out deliverEligible);
		myCommand.Visible = SetVisibility(myCommand) && deliverEligible;
		myCommand.Enabled = deliverEligible && checkinEligible;
	}

	private void QueryStatus_icmdShowHistory(object sender, EventArgs e) {
		var myCommand = sender as OleMenuCommand;
		if (!SetVisibility(myCommand)) {
			return;
		}

		// With zero or several selected nodes, the command stays visible but disabled.
		bool historyEligible = false;
		bool visible = true;
		string fileInTextEditor;
		bool isScmOperationInvokedFromEditor = IsScmOperationInvokedFromEditor(out fileInTextEditor);

		IList<VSITEMSELECTION> nodes = GetSelectedNodes();
		if (nodes.Count == 1) {
			VSITEMSELECTION projectNode = nodes[0];
			IList<String> nodeFiles = GetNodeFiles(projectNode.pHier, projectNode.itemid);

			// If the editor's file isn't among the node's files, the editor-based check decides
			// both eligibility and visibility.
			if (isScmOperationInvokedFromEditor && (UnableToLocateFileInSolutionExplorer(fileInTextEditor, nodeFiles))) {
				historyEligible = ShouldAllowScmOperationFromEditor(fileInTextEditor, out visible);
			} else {
				// A null pHier means the solution node, which is eligible when the solution is
				// controlled. Project items need files inside controlled projects, with no symlink
				// parent unless the target is in the sandbox.
				historyEligible = projectNode.pHier == null
					? (sccService.IsProjectControlled(null))
				//Must be one file under source control and a file within one or more controlled projects
				//Also must not be inside a symlink parent!
					: (nodeFiles.Count > 0 && IsSelectionInControlledProjects() && HasNoSymlinkParentOrTargetIsInSandbox(nodeFiles));
			}
		}
		myCommand.Visible = visible;
		myCommand.Enabled = historyEligible;
	}

	private void QueryStatus_icmdIgnore(object sender, System.EventArgs e) {
		var myCommand = sender as OleMenuCommand;
		if (!SetVisibility(myCommand)) {
			return;
		}

		bool deliverEligible;
		IList<string> resources;
		bool eligible = ShouldAllowScmOperation(true, false, out deliverEligible, out resources);
		myCommand.Visible = deliverEligible;

		bool unignored = false;
		// Enabled only if at least one resource is not yet ignored. For example, two files that
		// are both ignored leave the command disabled.
		if (deliverEligible && resources != null && resources.Count > 0) {
			foreach (String file in resources) {
				SyncInfo syncStatus = SyncCache.Instance.GetSyncStatus(file);
				if (!syncStatus.Ignored) {
					unignored = true;
					break;
				}
			}
		}
		myCommand.Enabled = deliverEligible && eligible && unignored;
	}

	#endregion //_Queryx_Options
}
}
