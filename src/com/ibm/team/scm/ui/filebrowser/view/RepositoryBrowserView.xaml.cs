/*
 * Hosts a repository file browser that keeps a toolbar in grid row 0 and swaps one of three pages
 * (initial, in progress, list) into row 1. Input arrives through LoadContents, which hands it to
 * the list page, remembers it as CurrentInput and switches to the list. The list page's load and
 * file-open events are relayed outward as LabelContentSet and DocumentOpened. Read-access and
 * component-lock notifications from shared mediators refresh or update the list page for the
 * current input.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.ui.usercontrols.filebrowser;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using System.Windows.Controls.Primitives;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.scm.ui.filebrowser.view
{
	/// <summary>
	/// Interaction logic for RepositoryBrowserView.xaml.
	/// </summary> 
	public partial class RepositoryBrowserView : UserControl
	{
		readonly private RepositoryBrowserToolBarPage toolBarPage;
		readonly private FileBrowserInitialPage initialPage;
		readonly private FileBrowserInProgressPage inProgressPage;
		readonly private FileBrowserListViewPage listViewPage;

		private System.Windows.Controls.UserControl activeViewPage;
		private string activeViewPageId;
		private static bool _isOperationRunning;
		public event EventHandler ActivePageChanged;

		private ParmsRepositoryFileBrowser currentInput;
		
		private string labelContent;
		public event EventHandler<DocumentArgs> DocumentOpened;
		public event EventHandler<LabelContentArgs> LabelContentSet;

		public RepositoryBrowserView()
		{
			InitializeComponent();

			toolBarPage = new RepositoryBrowserToolBarPage(this);
			initialPage = new FileBrowserInitialPage(this);
			// The list page's events are wired before any page is shown, so a load or file open is
			// relayed to this view's own events.
			listViewPage = new FileBrowserListViewPage();
			listViewPage.LoadedFileBrowser += new EventHandler<EventArgs>(LoadedFileBrowser);
			listViewPage.FileOpened += new EventHandler<FileBrowserListViewPage.FileOpenedArgs>(FileOpened);
			inProgressPage = new FileBrowserInProgressPage(this);
			fileBrowserViewGrid.Children.Add(toolBarPage);
			Grid.SetRow(toolBarPage, 0);
			// The toolbar is added once and stays; only the row 1 page is swapped from here on.
			SetActiveViewPage("com.ibm.team.scm.ui.filebrowser.view.initial");
			// Each page switch makes WPF re-query CanExecute on its commands.
			this.ActivePageChanged += delegate { CommandManager.InvalidateRequerySuggested(); };
			ReadAccessEventsMediator.DefaultInstance.OnReadAccessPermissionChanged += RefreshOnReadAccessPermissionChanged;
			ScmEventMediator.DefaultInstance.ComponentLockStatusChanged += OnComponentLockStatusChange;
		}

		public Microsoft.VisualStudio.Shell.ToolWindowPane ParentToolWindowPane { set; get; }

		private readonly TextBlock message = new TextBlock();

		public System.Windows.Controls.UserControl GetActiveViewPage()
		{
			return activeViewPage;
		}

		public string GetActiveViewPageId()
		{
			return activeViewPageId;
		}

		public bool IsResultListActive()
		{
			return activeViewPage == listViewPage;
		}

		/// <summary>
		/// The previous page is removed before the new one is added, so row 1 holds one page at a
		/// time. An unknown id shows the initial page, yet activeViewPageId keeps the id as given:
		/// SetActiveViewPage("x") shows the initial page while GetActiveViewPageId returns "x".
		/// </summary>
		public void SetActiveViewPage(string pageId)
		{
			if (activeViewPage != null)
			{
				fileBrowserViewGrid.Children.Remove(activeViewPage);
			}
			switch (pageId)
			{
				case "com.ibm.team.scm.ui.filebrowser.view.list":
					activeViewPage = listViewPage;
					break;
				case "com.ibm.team.scm.ui.filebrowser.view.inprogress":
					activeViewPage = inProgressPage;
					break;
				default:
					activeViewPage = initialPage;
					break;
			}
			activeViewPageId = pageId;

			fileBrowserViewGrid.Children.Add(activeViewPage);
			Grid.SetRow(activeViewPage, 1);

			if (ActivePageChanged != null)
			{
				ActivePageChanged(this, new EventArgs());
			}
		}

		private void link_Click(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// A null input shows the initial page; any other input ends on the list page.
		/// </summary>
		public void LoadContents(ParmsRepositoryFileBrowser newInput)
		{
			if (newInput == null)
			{
				SetActiveViewPage("com.ibm.team.scm.ui.filebrowser.view.initial");
			}
			else
			{
				listViewPage.LoadResult(newInput);
			}
			// currentInput changes only after LoadResult has returned, and the switch to the list
			// page comes after that.
			currentInput = newInput;
			if (newInput != null)
			{
				SetActiveViewPage("com.ibm.team.scm.ui.filebrowser.view.list");
			}
		}

		public void RefreshView()
		{
			// The client-wide option is copied into the current input object in place before the
			// refresh, so a changed setting applies to the reloaded list.
			bool versionIdentifiersEnablementUpdated = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
			if (CurrentInput != null && CurrentInput.includeVersionIdentifiers != versionIdentifiersEnablementUpdated)
			{
				CurrentInput.includeVersionIdentifiers = versionIdentifiersEnablementUpdated;
			}
			listViewPage.Refresh();
		}

		public string LabelContent
		{
			get { return labelContent; }
			set { labelContent = value; }
		}
		
		public void OpenDocument(string fileName)
		{
			if (DocumentOpened != null)
			{
				DocumentOpened(this, new DocumentArgs(fileName));
			}
		}

		public void SetLabelContent()
		{
			// A label that was never set is sent as an empty string.
			SetLabelContent(labelContent ?? "");
		}

		public bool IsPinned
		{
			get
			{
				return this.toolBarPage.IsPagePinned();
			}
		}

		/// <summary>
		/// Two nulls match. A null current input never matches a non-null one. Otherwise IsEqual on
		/// the current input decides.
		/// </summary>
		public bool HasSameInput(ParmsRepositoryFileBrowser input)
		{
			if (CurrentInput == null && input == null)
			{
				return true;
			}
			return CurrentInput != null && CurrentInput.IsEqual(input);
		}

		private void SetLabelContent(string labelContent)
		{
			// Raises LabelContentSet directly with the given text.
			LabelContentSet(this, new LabelContentArgs(labelContent));
		}

		private void LoadedFileBrowser(object sender, EventArgs e)
		{
			// Each completed list load republishes the stored label.
			SetLabelContent();
		}
		private void FileOpened(object sender, FileBrowserListViewPage.FileOpenedArgs e)
		{
			OpenDocument(e.fileName);
		}

		public ParmsRepositoryFileBrowser CurrentInput
		{
			get
			{
				return currentInput;
			}
		}

		private void RefreshOnReadAccessPermissionChanged(object sender, EventArgs e)
		{
			listViewPage.Refresh();
		}

		private void OnComponentLockStatusChange(object sender, ComponentLockStatusChangeEventArgs e)
		{
			// Acts only when the current input is a component browsed with locks shown, and the
			// event's repository URI and stream id both match it. A lock change on another stream,
			// or on a workspace input, is ignored.
			if (currentInput != null && currentInput.sourceItemType == RepositoryItemType.COMPONENT
					&& currentInput.showLocks && currentInput.RepositoryUri.Equals(e.Repository.ConnectionInfo.RepositoryURI)
							&& currentInput.WorkspaceId.Equals(e.StreamId))
			{
				listViewPage.UpdateComponentLockStatus(e.ComponentId);
			}
		}
	}

	/// <summary>
	/// Carries the file name raised through DocumentOpened.
	/// </summary>
	public class DocumentArgs : EventArgs
	{
		private string fileName;
		public DocumentArgs(string fileName)
		{
			this.fileName = fileName;
		}
		public string FileName
		{
			get { return this.fileName; }
		}
	}

	/// <summary>
	/// Carries the label text raised through LabelContentSet.
	/// </summary>
	public class LabelContentArgs : EventArgs
	{
		private string message;
		public LabelContentArgs(string message)
		{
			this.message = message;
		}
		public string Message
		{
			get { return this.message; }
		}
	}
}
