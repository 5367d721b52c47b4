using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.editor;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.editors.resources;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Threading;

namespace com.ibm.team.foundation.ui.editors
{
	// ------------------------------------------------------------------------
	// -- RtcEditViewController - Base class for editor view controllers
	// ------------------------------------------------------------------------
	public abstract class RtcEditViewController
	{
		private string UniqueDocumentFileName = null;
		private string editManagerControllerId = null;
		protected RtcTabbedEditorControl editor = null;
		private IVsWindowFrame editWindow = null;
		private IVsUIHierarchy editHierachy = null;
		private uint documentId;
		private string defaultCaption;
		private string dummyFile = null;
		private System.IO.FileStream stream = null;
		private Dispatcher currentDispatcher = null;
		private bool simpleEditor = false;
		private Wrapper wrapper = null;

		protected abstract string EditedArtifactId { get; set; }

		protected abstract void LayoutEditor();

		protected abstract Object FetchEditDataOperation(Object arg, IProgressMonitor monitor);

		protected abstract void DisplayInitialEditData();

		public abstract string GetCaption();

		protected abstract Object RunSaveOperation(Object arg, IProgressMonitor monitor);

		// ------------------------------------------------------------------------
		// -- Public properties
		// ------------------------------------------------------------------------
		public DependencyObject Parent { get; set; }

		public bool NewFlag { get; private set; }

		public Dispatcher CurrentDispatcher
		{
			get
			{
				if (currentDispatcher != null)
					return currentDispatcher;
				if (Parent != null)
					return Parent.Dispatcher;
				return null;
			}
			set
			{
				currentDispatcher = value;
			}
		}

		protected String DocumentFilePath
		{
			get
			{
				return dummyFile;
			}
		}

		internal RtcTabbedEditorControl Editor
		{
			get
			{
				return editor;
			}
		}

		protected Wrapper Wrapper
		{
			get
			{
				return wrapper;
			}
			set
			{
				wrapper = value;
				if (wrapper != null && editor != null)
				{
					editor.SetMenuContributionsFromWrapper(wrapper);
				}
			}
		}

		public bool IsEditorDirty
		{
			get
			{
				return editor.Dirty;
			}
		}

		public bool Loaded { get; private set; }

		// ------------------------------------------------------------------------
		// -- Events
		// ------------------------------------------------------------------------
		#region Events

		public event EventHandler<EventArgs> PageDirtyEvent;

		public void RaisePageDirty(Object sender, EventArgs e)
		{
			if (PageDirtyEvent != null)
				PageDirtyEvent(sender, e);
		}
		public event EventHandler<EventArgs> PageUndirtyEvent;

		public void RaisePageUndirty(Object sender, EventArgs e)
		{
			if (PageUndirtyEvent != null)
				PageUndirtyEvent(sender, e);
		}

		public event EventHandler<EventArgs> EditorClosedEvent;

		private void RaiseEditorClosedEvent(Object sender, EventArgs e)
		{
			if (EditorClosedEvent != null)
				EditorClosedEvent(sender, e);
		}
		#endregion

		// ------------------------------------------------------------------------
		// -- RtcEditViewController - Constructor
		// ------------------------------------------------------------------------
		public RtcEditViewController(DependencyObject parent, String uniqueFileName, uint editDocumentId, bool newFlag)
		{
			Parent = parent;
			UniqueDocumentFileName = uniqueFileName;
			documentId = editDocumentId;
			NewFlag = newFlag;
			editManagerControllerId = uniqueFileName;
		}

		// ------------------------------------------------------------------------
		// -- CreateTabbedEditor - creates a tabbed view of the screen which is what
		// -- most artifact editors use, using the parent dependency object
		// -- to get the dispatcher context to be used on creation and for updates
		// ------------------------------------------------------------------------
		public void CreateTabbedEditor(String header, Uri image, Wrapper wrapper)
		{
			CreateTabbedEditor(header, image, wrapper, false);
		}

		// ------------------------------------------------------------------------
		// -- CreateEditor - Creates a non-tabbed view of the screen which is rare
		// -- at the moment, using the parent dependency object to get the dispatcher context
		// -- to be used on creation and for updates
		// ------------------------------------------------------------------------
		public void CreateSimpleEditor(String header)
		{
			CreateTabbedEditor(header, null, null, true);
		}

		public void CreateSimpleEditor()
		{
			CreateTabbedEditor(null, null, null, true);
		}

		public void CreateTabbedEditor(String header, Uri image, Wrapper wrapper, bool simple)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering CreateTabbedEditor");
			IntPtr docData = IntPtr.Zero;

			try
			{
				simpleEditor = simple;
				// Now open a document in an editor, this will cehck to see if its already open
				int hr;
				IVsUIShellOpenDocument uiShellOpenDocument = (IVsUIShellOpenDocument)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(IVsUIShellOpenDocument));

				// create our temp folder in the temp folder create if one does not exist
				string tempFolder = Path.Combine(Path.GetTempPath(), EditorConstants.EditFolder);
				if (!Directory.Exists(tempFolder))
				{
					Directory.CreateDirectory(tempFolder);
				}
				// UniqueDocumentFileName doubles as the file name and the editor manager key, so
				// two controllers with the same name share one temp file and one manager entry.
				string tempfile = Path.Combine(tempFolder, UniqueDocumentFileName);

				// then append our file extension "myext"
				tempfile = Path.ChangeExtension(tempfile, ".myext");

				// save dummy file name
				dummyFile = tempfile;

				// Open our dummy file, just so the IDE is happy
				stream = new FileStream(tempfile, FileMode.Append, FileAccess.Write, FileShare.Read);

				// set up for the simple open document call
				Guid editorType = new Guid(RtcEditorFactory.guidString);
				String physicalView = null;
				Guid logicalView = VSConstants.LOGVIEWID_Primary;
				IVsWindowFrame ppWindowFrame = null;

				ToolWindowPane pane = null;

				// now get the tool window provider so that we can get the window info from the RTC tool window
				// and call the open
				IToolWindowProvider tWPService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SToolWindowProvider)) as IToolWindowProvider;
				if (tWPService != null)
				{
					pane = tWPService.GetToolWindow();
				}
				else
				{
					RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: No tool window provider"));
					MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
					MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
					return;
				}

				if (pane == null)
				{
					RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Could not find tool window"));
					MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
					MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
					return;
				}
				Microsoft.VisualStudio.OLE.Interop.IServiceProvider vsPackage = pane.Package as Microsoft.VisualStudio.Shell.Package;
				// now get the hierarchy provider so that we can get the hierarchy the tool window is hosting
				IUIHierarchyProvider uiProvider = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SUIHierarchyProvider)) as IUIHierarchyProvider;
				IVsUIHierarchy uiHierarchy = null;
				if (uiProvider != null)
				{
					uiHierarchy = uiProvider.GetUIHierarchy();
				}
				else
				{
					RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: No ui hierarchy provider"));
					MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
					MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
					return;
				}
				if (uiHierarchy == null)
				{
					RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: could not get UI hierarchy for editor"));
					MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
					MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
					return;
				}

				// now open our document
				hr = uiShellOpenDocument.OpenSpecificEditor(0,
															dummyFile,
															ref editorType,
															physicalView,
															ref logicalView,
															EditorResources.Loading_Editor_Message,
															uiHierarchy,
															documentId,
															IntPtr.Zero,
															vsPackage,
															out ppWindowFrame);
				// check status on opening the editor
				if (hr != VSConstants.S_OK)
				{
					RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Opening editor call failed"));
					MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
					MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
					return;
				}

				if (ppWindowFrame != null)
				{
					// The table lock taken here is released below only on the success path; each
					// early return after a failed flag change leaves it locked, while docData is
					// still released in the finally block.
					IVsRunningDocumentTable rdt = (IVsRunningDocumentTable)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsRunningDocumentTable));
					uint pdwCookie;
					IVsHierarchy pHier = null;
					uint pItemId;

					hr = rdt.FindAndLockDocument(0, dummyFile, out pHier, out pItemId, out docData, out pdwCookie);
					if (hr != VSConstants.S_OK)
					{
						RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Could not lock dummy file {0}", dummyFile));
						MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
						MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
						return;
					}
					// now turn off Save As
					hr = rdt.ModifyDocumentFlags(pdwCookie, (uint)_VSRDTFLAGS.RDT_DontSaveAs, 1);
					if (hr != VSConstants.S_OK)
					{
						RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Could not turn off save as {0}", dummyFile));
						MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
						MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
						return;
					}
					// and turn off MRU so that we dont end up in recently used
					hr = rdt.ModifyDocumentFlags(pdwCookie, (uint)_VSRDTFLAGS.RDT_DontAddToMRU, 1);
					if (hr != VSConstants.S_OK)
					{
						RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Could not turn off MRU {0}", dummyFile));
						MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
						MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
						return;
					}
					// now unlock our document
					hr = rdt.UnlockDocument(0, pdwCookie);
					if (hr != VSConstants.S_OK)
					{
						RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Could not unlock dummy file {0}", dummyFile));
						MessageDetails msgDetails = new MessageDetails(EditorResources.Error_Opening_Editor_Message);
						MessageDialog.Error(Parent, EditorResources.Error_Opening_Editor_Title, msgDetails);
						return;
					}
					// now get the RtcEditorPane that VS Created for us and use it to instantiate our screen
					// as far as UX and data are concerned
					Object pvar;
					// If the doc view is not an RtcEditorPane, editor stays null and LayoutEditor,
					// StartOperationRunner and the completion handlers will dereference a null
					// editor.
					ppWindowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out pvar);
					RtcEditorPane pane2 = pvar as RtcEditorPane;
					if (pane2 != null)
					{
						// call the initializer for the EditorPane with our parent and ID so that it can find us
						// when its kicked to repaint
						editor = pane2.InitializeEditor(Parent, this, header, image, editManagerControllerId, simple);
					}

					// Set our wrapper for the page
					Wrapper = wrapper;

					// keep track of things for later
					editWindow = ppWindowFrame;
					editHierachy = uiHierarchy;
					defaultCaption = header;

					// then show the editor
					ppWindowFrame.Show();

					// then do our UI layout and then start the data fetch
					LayoutEditor();
					LoadData();

					RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting CreateTabbedEditor");
				}
			}
			catch (Exception ex)
			{
				RTCTrace.Msg(TraceLevel.Error, "Error opening editor " + ex);
				ExceptionHandler.Handle(Parent, EditorResources.Error_Opening_Editor_Title, EditorResources.Error_Opening_Editor_Message, ex);
				InternalClose();
				// fall thru
			}
			finally
			{
				// docData is an AddRef'd COM pointer from FindAndLockDocument and must be released
				// exactly once whatever path leaves the method.
				if (docData != IntPtr.Zero)
				{
					Marshal.Release(docData);
				}
			}
		}

		// ------------------------------------------------------------------------
		// -- ResetLayout - clears and resets the header and icon in the area
		//                 over the tabs
		// ------------------------------------------------------------------------
		public void ResetLayout(String header, Uri image)
		{
			editor.ResetLayout(header, image);
		}

		// ------------------------------------------------------------------------
		// -- ShowEditorInDialog - puts up a dialog box with our top level editor control
		// -- bumps up a dialog to show the tabbed content
		// ------------------------------------------------------------------------
		public void ShowEditorInDialog()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering ShowEditorInDialog");
			RTCDialog dialog = new RTCDialog(Parent);
			if (editor != null)
			{
				dialog.Content = editor;
			}
			dialog.Show();
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting ShowEditorInDialog");
		}

		// ------------------------------------------------------------------------
		// -- ShowEditor - shows the editor and un-miniaturizes it if needed
		// ------------------------------------------------------------------------
		public void ShowEditor()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering ShowEditor");
			if (editWindow != null)
				editWindow.Show();
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting ShowEditor");
		}

		// ------------------------------------------------------------------------
		// -- RefreshContext - allows editors to define a set of data they want to
		//                     keep during the refresh operation which will be passed
		//                     back into them so they can use it after the objecthas been
		//                     refreshed
		// ------------------------------------------------------------------------
		public virtual void RefreshContext(Object context)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering RefreshContext");
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting RefreshContext");
		}

		// ------------------------------------------------------------------------
		// -- CloseEditorWindow - closes the current editor.
		// ------------------------------------------------------------------------
		public void CloseEditor()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering CloseEditor");
			if (editWindow != null)
			{
				Close();
				// Close runs first so cleanup and the closed event happen before the frame is torn
				// down.
				editWindow.CloseFrame(0x00010100);
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting CloseEditor");
		}

		public void SetCaption(String caption)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering SetCaption");
			// Throws a NullReferenceException if called before CreateTabbedEditor has stored the
			// window frame.
			int retVal = editWindow.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, caption);
			if (retVal != VSConstants.S_OK)
			{
				RTCTrace.Msg(TraceLevel.Warning, String.Format("RtcEditViewController: Could not change window name to {0}", caption));
				return;
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting SetCaption");
		}

		public void AddCustomInfoPanel(System.Windows.Controls.UserControl customControl)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering AddCustomInfoPanel");
			editor.AddCustomInfoPanel(customControl);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddCustomInfoPanel");
		}

		public void AddCustomButtonPanel(System.Windows.Controls.UserControl buttonPanel)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering AddCustomButtonPanel");
			editor.AddCustomButtonPanel(buttonPanel);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddCustomButtonPanel");
		}

		public void AddCustomComtrolPanel(System.Windows.Controls.UserControl controlPanel)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering AddCustomContorlPanel");
			editor.AddCustomContorlPanel(controlPanel);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddCustomContorlPanel");
		}

		public void SetEditHeader(String editHeader)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering SetEditHeader");
			editor.EditHeader = editHeader;
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting SetEditHeader");
		}


		public void SetItemIcon(Uri itemIcon)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering SetItemIcon");
			editor.ItemIcon = itemIcon;
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting SetItemIcon");
		}

		public void SetToolbarVisibility(bool visibility)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering SetToolbarVisibility");
			editor.SetToolBarVisibility(visibility);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting SetToolbarVisibility");
		}

		public void SetValidationError(String message)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering SetValidationError");
			editor.SetValidationError(message);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting SetValidationError");
		}

		internal void Close()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering Close");
			InternalClose();
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting Close");
		}

		protected void InternalClose()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering InternalClose");
			// fire of event to editor provider
			CleanupController();
			RaiseEditorClosedEvent(this, new EventArgs());
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting InternalClose");
		}

		internal void CleanupController()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering CleanupController");
			// cleanup the controller
			try
			{
				// Subclass Cleanup runs before the manager entry is removed and the temp file is
				// deleted; one exception here skips all remaining steps, and it is only logged.
				Cleanup();
				RtcEditorManager.DefaultInstance.DeleteController(editManagerControllerId);
				RTCTrace.Msg(TraceLevel.Info, "Removed controller instance from editor manager");
				if (stream != null)
				{
					stream.Close();
					stream.Dispose();
					RTCTrace.Msg(TraceLevel.Info, "Disposed stream");
				}
				// remove the tempfile that we created
				if (!String.IsNullOrEmpty(dummyFile))
				{
					System.IO.File.Delete(dummyFile);
					// delete the file
					RTCTrace.Msg(TraceLevel.Info, "Deleted dummy file " + dummyFile);
				}
			}
			catch (Exception ex)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Error closing controller " + ex);
				RTCTrace.Msg(TraceLevel.Warning, "Dummy file for controller is " + dummyFile);
				// no-op
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting CleanupController");
		}

		#region Core domain ops and Background task
		/// <summary>
		/// Shared by first open and Refresh, so InitializeBeforeLoad runs on every load, not once.
		/// </summary>
		protected void LoadData()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering LoadData");
			InitializeBeforeLoad();
			// start a background process to fetch the data for our editor
			StartOperationRunner();
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting LoadData");
		}

		protected void AddTab(String caption, FrameworkElement tabPage)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering AddTab");
			// first do some error checking
			if (simpleEditor)
			{
				RTCTrace.Msg(TraceLevel.Error, "RtcEditViewController: trying to add a tab page in a simple non-tabbed editor");
				return;
			}

			if (editor != null)
			{
				editor.AddTab(caption, tabPage);
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddTab");
		}

		protected void AddToEditWindow(FrameworkElement element)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering AddToEditWindow");
			// first do some error checking
			if (!simpleEditor)
			{
				RTCTrace.Msg(TraceLevel.Error, "RtcEditViewController: trying to add a control directly in a tabbed editor");
				return;
			}

			if (editor != null)
			{
				editor.AddToEditWindow(element);
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddToEditWindow");
		}

		protected void ChangeTabVisibility(String caption, Visibility visibility)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering ChangeTabVisibility");
			if (editor != null)
			{
				editor.ChangeTabVisibility(caption, visibility);
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting ChangeTabVisibility");
		}

		protected TabbedEditorDefaultCaption AddDefaultInfoPanel(String label, String name)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering AddDefaultInfoPanel");
			if (editor != null)
			{
				RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddDefaultInfoPanel");
				return editor.AddDefaultInfoPanel(label, name);
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting AddDefaultInfoPanel");
			return null;
		}

		public virtual String GetStateID()
		{
			return null;
		}

		// ------------------------------------------------------------------------
		// -- InitializeBeforeLoad - allows implementers the chance to run setup
		// -- after the primary UI has been setup but before a data load has occured.
		// ------------------------------------------------------------------------
		protected virtual void InitializeBeforeLoad()
		{

		}

		// ------------------------------------------------------------------------
		// -- StartOperationRunner - starts an operation runner that goes and gets all
		// -- the pre-req data for the editor
		// ------------------------------------------------------------------------
		protected virtual void StartOperationRunner()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering StartOperationRunner");
			// create the progress provider
			IProgressViewer updateViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, EditorResources.Loading_Editor_Message);
			OperationRunner<Object, Object> opRunner = new OperationRunner<object, object>(updateViewer);
			// does not block the UI
			opRunner.IsBlocking = false;
			editor.InProgress();
			opRunner.Run(FetchEditDataOperation, null, FetchEditDataCompleted);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting StartOperationRunner");
		}

		/// <summary>
		/// Called once per fetch; editor.Done is called before any branch so the progress state
		/// ends even on cancel or error. On cancel or error Loaded stays false and the refresh
		/// button is not re-enabled.
		/// </summary>
		protected virtual void FetchEditDataCompleted(Object arg, Object result, bool isCancelled, System.Exception error)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering FetchEditDataCompleted");
			editor.Done();
			if (isCancelled)
			{
				// we cancelled so just return
				return;
			}
			else if (error != null)
			{
				ExceptionHandler.Handle(Parent, EditorResources.Error_Opening_Editor_Title, EditorResources.Error_Opening_Editor_Message, error);
			}
			else
			{
				DisplayInitialEditData();

				object pvar;
				// The shell caption still equals the loading message set by OpenSpecificEditor or
				// Refresh until replaced; in that case, or when null, the header given at creation
				// is restored. Loaded is set only if the caption could be read.
				int hr = editHierachy.GetProperty(documentId, (int)__VSHPROPID.VSHPROPID_Caption, out pvar);
				if (hr == VSConstants.S_OK)
				{
					String caption = pvar as String;
					// A subclass that sets its own caption in DisplayInitialEditData keeps it,
					// since any caption other than the loading message is left in place.
					if (caption == null || caption.Equals(EditorResources.Loading_Editor_Message))
					{
						SetCaption(defaultCaption);
					}
					else
					{
						SetCaption(caption);
					}
					Loaded = true;
				}
				DisplayCompleted();
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting FetchEditDataCompleted");
		}

		#endregion

		// ------------------------------------------------------------------------
		// -- Virtual methods
		// ------------------------------------------------------------------------
		#region Virtuals

		protected virtual void DisplayCompleted()
		{
			// enable refresh
			editor.EnableRefreshButton(true);

			// make state as clean
			editor.Dirty = false;
		}

		public virtual void Refresh()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering Refresh");
			// clear the loaded flag
			Loaded = false;
			SetCaption(EditorResources.Loading_Editor_Message);

			LoadData();
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting Refresh");
		}
		protected virtual void Cleanup()
		{
			// no-op
		}

		public virtual bool CheckMandatoryFields()
		{
			// return true to allow the save to continue
			return true;
		}

		public virtual void SetUntitledCaption(String caption)
		{
			// by default we set the caption directly
			SetCaption(caption);
		}

		public virtual void SetEditorData(Object editorData)
		{
			// no-op
		}
		#endregion

		// ------------------------------------------------------------------------
		// -- Generified Save Operation
		// ------------------------------------------------------------------------
		#region Save Operation Handling
		public virtual void Save()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering Save");
			// first check mandatory fields
			// start save data in the background
			if (CheckMandatoryFields())
			{
				SetValidationError(null);
			}
			else
			{
				SetValidationError(EditorResources.Validation_Error_Message);
				return;
			}
			IProgressViewer saveViewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, String.Format(EditorResources.Saving_Title, GetCaption()));
			OperationRunner<Object, Object> saveRunner = new OperationRunner<object, object>(saveViewer);
			// disable save button
			editor.EnableSave = false;
			editor.InProgress();

			saveRunner.Run(RunSaveOperation, null, SaveCompleted);
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting Save");
		}

		protected virtual void SaveCompleted(Object arg, Object result, bool isCancelled, System.Exception error)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering SaveCompleted");
			editor.Done();
			DoPostSave(arg, result, isCancelled, error);

			// and then notify of completion
			if (error == null && !editor.Dirty && NewFlag)
			{
				// first we clear the new flag setting
				NewFlag = false;
				// rename in editor manager
				if (EditedArtifactId != null)
				{
					RtcEditorManager.DefaultInstance.UpdateEditor(documentId, EditedArtifactId);
					editManagerControllerId = EditedArtifactId;
				}
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting SaveCompleted");
		}

		protected virtual void DoPostSave(Object arg, Object result, bool isCancelled, System.Exception error)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Entering DoPostSave");
			if (isCancelled)
				return;

			if (error != null)
			{
				// the save failed so put things back the way they were
				editor.Dirty = true;
				ExceptionHandler.Handle(Parent, EditorResources.Save_Failed_Title, EditorResources.Post_Save_Operation_Failed, error);
			}
			else
			{
				editor.Dirty = false;
			}
			RTCTrace.Msg(TraceLevel.Verbose, "RtcEditViewController: Exiting DoPostSave");
		}
		#endregion
	}
}
