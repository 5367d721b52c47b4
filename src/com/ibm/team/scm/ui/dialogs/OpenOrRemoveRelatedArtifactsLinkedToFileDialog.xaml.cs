/*
 * Shows the OSLC links attached to one sandbox file as a checkable tree, grouped by the links'
 * item type, and lets the user pick links to open or, when remove is true, to remove. The
 * constructor fetches the global contexts and the file's outgoing links (and, unless removing, its
 * incoming links) on a background operation, then starts lazy filling of the root node through
 * PopulateInBackground. Artifact titles come from a second fetch, FetchArtifactPreivew, which each
 * change of global context starts; it resolves every link URI against the chosen context and
 * renames the tree nodes. The chosen context lives in gcSelected and is saved whether the dialog
 * ends by its action or by cancel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using System.Collections.ObjectModel;
using System.Threading;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.scm.ui.util;
using com.ibm.team.vs.service;
using System.Windows.Documents;
using System.Windows.Threading;
using com.ibm.team.vs.@internal.service.dto;
using System.Web;

namespace com.ibm.team.scm.ui.dialogs
{
	public partial class OpenOrRemoveRelatedArtifactsLinkedToFileDialog : RTCDialog, IDialogAction
	{
		/// <summary>
		/// Name of the hidden root node; PopulateInBackground compares names against it, so it
		/// answers only for the root.
		/// </summary>
		private const string ROOT_NODE = "Root";
		private readonly ITeamRepository repository;
		private readonly string sandboxPath;
		private readonly string filePath;
		private readonly bool remove;

		/// <summary>
		/// Top of the bound tree: its children are classification nodes, and their children are
		/// artifact nodes whose Handle is an OslcResourceLink.
		/// </summary>
		private TreeItem rootItem;
		private PendingChildrenComputer pendingChildrenComputer;
		/// <summary>
		/// Maps a link type id to its type info, so that outgoing links can show a type label;
		/// filled by FetchOutgoingArtifacts.
		/// </summary>
		private Dictionary<string, FileLinkTypeInfoDTO> linkIdToObj;
		private FileLinkTypeInfoDTO[] linkTypes;
		private OslcResourceLink[] outgoingResourceLinks;
		/// <summary>
		/// Stays null until an incoming fetch runs with a global context; OnGlobalContextChanged
		/// reads null as "not fetched yet".
		/// </summary>
		private OslcResourceLink[] incomingResourceLinks;
		private ObservableCollection<GlobalContextComboData> globalContextData;
		private GlobalContextPreferenceManager gcPreferenceManager;
		/// <summary>
		/// Set by each fetch method and later handed to GlobalContextUtil.SelectGlobalContext.
		/// </summary>
		private IFilesystemRestClient client;
		/// <summary>
		/// Icon cache keyed by link type id, with null stored under the empty string, so each id
		/// maps to an image once.
		/// </summary>
		private Dictionary<string, Uri> images = new Dictionary<string, Uri>();
		/// <summary>
		/// The context in use; null means none is chosen, and new artifact nodes are then named
		/// UnresolvedLink instead of Pending.
		/// </summary>
		private GlobalContextComboData gcSelected = null;

		public GlobalContextComboData SelectedGlobalContext
		{
			get { return gcSelected; }
		}

		/// <summary>
		/// Handles of all ticked artifact nodes, in tree order; classification nodes are never
		/// included.
		/// </summary>
		public OslcResourceLink[] SelectedArtifacts
		{
			get
			{
				IList<TreeItem> sItems = GetAllCheckedArtifacts();
				int num = sItems.Count;
				OslcResourceLink[] result = new OslcResourceLink[num];
				for (int idx = 0; idx < num; idx++)
				{
					result[idx] = sItems[idx].Handle as OslcResourceLink;
				}
				return result;
			}
		}

		public OpenOrRemoveRelatedArtifactsLinkedToFileDialog(ITeamRepository repository, string sandboxPath, string filePath, bool remove)
		{
			this.InitializeComponent();
			// The button panel calls back into this dialog's PerformAction and CancelAction
			// overrides.
			this.ButtonPanel.SetActionHandler(this);

			this.repository = repository;
			this.sandboxPath = sandboxPath;
			this.filePath = filePath;
			this.remove = remove;
			// Stays disabled until EvaluateDialogState finds at least one ticked artifact.
			this.ButtonPanel.EnableActionButton = false;
			if (remove)
			{
				this.Title = com.ibm.team.scm.ui.resources.SCMUILibraryResources.RemoveRelatedArtifactsLinkedToFileTitle;
				this.TopPanel.PanelName = com.ibm.team.scm.ui.resources.SCMUILibraryResources.RemoveRelatedArtifactsLinkedToFileTitle;
				this.TopPanel.PanelSummary = com.ibm.team.scm.ui.resources.SCMUILibraryResources.RemoveRelatedArtifactsLinkedToFilePanelDescription;
				ButtonPanel.PerformActionLabel = com.ibm.team.scm.ui.resources.SCMUILibraryResources.OpenOrRemoveRelatedArtifactsLinkedToFileDialog_RemoveButtonText;
			}

			pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
			// Expanding any tree node routes to PopulateInBackground, which runs off the UI thread
			// and returns the node's children.
			pendingChildrenComputer.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);
			this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

			rootItem = new TreeItem(ROOT_NODE, (System.Uri)null, null, null);
			// The placeholder child makes the root expandable, so its real children can be
			// computed later.
			rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
			this.DataContext = rootItem;
			
			gcPreferenceManager = new GlobalContextPreferenceManager(sandboxPath);
			IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifacts);
			new OperationRunner<object, object>(progressViewer) { IsBlocking = false }.Run(delegate (object input, IProgressMonitor monitor)
			{
				// Also sets gcSelected through the out parameter, which FetchIncomingArtifacts
				// reads on the next line but one.
				globalContextData = GlobalContextUtil.FetchGlobalContexts(gcPreferenceManager, out gcSelected);
				FetchOutgoingArtifacts(monitor);
				// In remove mode only outgoing links are listed, so incoming links are never
				// fetched.
				if (!remove)
				{
					FetchIncomingArtifacts(monitor);
				}
				return null;
			},
			null,
			delegate (object input, object result, bool isCanceled, Exception exception)
			{
				// A failed fetch is reported, but the combo and tree are still set up with
				// whatever was loaded.
				if (exception != null)
				{
					ExceptionHandler.HandleException(com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifacts, com.ibm.team.scm.ui.resources.SCMUILibraryResources.GeneralFailedMessage, exception);
				}
				globalContextCombo.DataContext = globalContextData;
				// Clears the selection before restoring the saved context, so the combo shows
				// either that context or nothing.
				globalContextCombo.SelectedIndex = -1;
				if (gcSelected != null)
				{
					globalContextCombo.SelectedItem = gcSelected;
				}
				// Attached only after the selection is set, so restoring the saved context does
				// not run OnGlobalContextChanged here.
				globalContextCombo.SelectionChanged += OnGlobalContextChanged;
				pendingChildrenComputer.StartPendingChildrenComputation(rootItem);
				if ((outgoingResourceLinks != null && outgoingResourceLinks.Length > 0) ||
					(incomingResourceLinks != null && incomingResourceLinks.Length > 0))
				{
					EnableSelectDeselectAllButtons(true);
				}
			});
		}

		/// <summary>
		/// Builds outgoingResourceLinks for filePath. Progress is split 10 for the client, 20 for
		/// link types and 70 for the links, 100 in all. Link types are registered with
		/// Dictionary.Add, so a repeated type id throws and ends the fetch.
		/// </summary>
		private void FetchOutgoingArtifacts(IProgressMonitor monitor)
		{
			linkIdToObj = new Dictionary<string, FileLinkTypeInfoDTO>();
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifacts, 100);
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
				monitor.Worked(10);
				linkTypes = client.getSupportedLinkTypes(new SubProgressMonitor(monitor, 20));
				monitor.Worked(20);
				foreach (FileLinkTypeInfoDTO linkType in linkTypes)
				{
					linkIdToObj.Add(linkType.LinkTypeId, linkType);
				}

				ParmsResourceOutgoingLinksProperties parms = new ParmsResourceOutgoingLinksProperties();
				parms.fullResourcePaths = new string[] { this.filePath };
				ResourceLinksDTO[] outgoingLinks = client.getOutgoingLinks(parms, new SubProgressMonitor(monitor, 70));
				List<OslcResourceLink> resourceLinkList = new List<OslcResourceLink>();
				foreach (ResourceLinksDTO resourceLink in outgoingLinks)
				{
					// Null results and results without links are skipped instead of failing the
					// loop.
					if (resourceLink != null && resourceLink.OslcLinks != null)
					{
						foreach (CompactOslcLinksDTO compactOslcLink in resourceLink.OslcLinks)
						{
							FileLinkTypeInfoDTO linkIdObj = null;
							linkIdToObj.TryGetValue(compactOslcLink.LinkTypeId, out linkIdObj);
							// A link whose type is not among the supported types gets an empty
							// label.
							string linkTypeLabel = linkIdObj != null ? linkIdObj.LinkTypeLabel : String.Empty;
							

							OslcResourceLink rl = new OslcResourceLink(linkTypeLabel, compactOslcLink);
							resourceLinkList.Add(rl);
						}
					}
				}
				outgoingResourceLinks = resourceLinkList.ToArray();
				monitor.Worked(70);
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Fetches the links that point at filePath within the selected context. With no context it
		/// returns at once and leaves incomingResourceLinks as it was. Progress is 10 for the
		/// client and 90 for the links.
		/// </summary>
		private void FetchIncomingArtifacts(IProgressMonitor monitor)
		{
			if (gcSelected == null)
			{
				return;
			}

			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifacts, 100);
				client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
				monitor.Worked(10);
				List<OslcResourceLink> resourceLinkList = new List<OslcResourceLink>();
				ParmsResourceIncomingLinksProperties parms = new ParmsResourceIncomingLinksProperties();
				parms.gcContext = gcSelected.Context.LocationUri;
				parms.fullResourcePaths = new string[] { this.filePath };
				ResourceIncomingLinksDTO[] links = client.getIncomingLinks(parms, new SubProgressMonitor(monitor, 90));
				foreach(ResourceIncomingLinksDTO link in links)
				{
					if (link != null && link.OslcIncomingLinks != null)
					{
						foreach (IncomingFileLinkDTO compactOslcLink in link.OslcIncomingLinks)
						{
							// Incoming links carry their own type name, so no lookup in
							// linkIdToObj is needed.
							OslcResourceLink rl = new OslcResourceLink(compactOslcLink.LinkTypeName, compactOslcLink);
							resourceLinkList.Add(rl);
						}
					}
				}
				incomingResourceLinks = resourceLinkList.ToArray();
				monitor.Worked(90);
			}
			finally
			{
				monitor.Done();
			}
		}

		/// <summary>
		/// Looks up the icon for a link type id, caching it in images. The four file link ids share
		/// the file icon, three test and requirement ids have their own, and any other id, null
		/// included, gets the unresolved icon.
		/// </summary>
		private Uri GetTypeIcon(string linkTypeId)
		{
			if (linkTypeId == null)
			{
				// Dictionary keys cannot be null, so null is cached under the empty string.
				linkTypeId = "";
			}
			System.Uri iconUri;
			if (images.TryGetValue(linkTypeId, out iconUri))
			{
				return iconUri;
			}
	
			String imageName = null;

			switch (linkTypeId)
			{
				case "com.ibm.team.scm.service.file.implements.file.link":
				case "com.ibm.team.scm.service.file.tracks.file.link":
				case "com.ibm.team.scm.service.file.affects.file.link":
				case "com.ibm.team.scm.service.file.references.file.link":
					imageName = "file_obj.gif";
					break;

				case "com.ibm.team.scm.service.file.implements.requirement.link":
					imageName = "related_artifact_requirement.gif";
					break;

				case "com.ibm.team.scm.service.file.references.testsuite.result.link":
					imageName = "related_artifact_test_suite.gif";
					break;

				case "com.ibm.team.scm.service.file.references.testcase.result.link":
					imageName = "related_artifact_test_case.gif";
					break;

				case "com.ibm.team.scm.service.file.implements.testscript.link":
					imageName = "related_artifact_test_script.gif";
					break;
                    
				default:
					imageName = "related_artifact_unresolved.gif";
					break;
			}

			iconUri = SCMImageCollection.GetImageUri(imageName);
			images.Add(linkTypeId, iconUri);
			return iconUri;
		}

		/// <summary>
		/// Gives children only for the root: one classification node per item type from the
		/// outgoing links, then from the incoming ones. Child nodes are named Pending when a
		/// context is already chosen, since AddResourceLinks runs before gcSelected is cleared.
		/// </summary>
		private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
		{
			List<TreeItem> newItems = new List<TreeItem>();
			if (!parent.Name.Equals(ROOT_NODE))
			{
				return newItems;
			}
			try
			{
				monitor.BeginWork(com.ibm.team.scm.ui.resources.SCMUILibraryResources.FETCHING, 100);
				if (outgoingResourceLinks != null && outgoingResourceLinks.Length > 0)
				{
					IList<TreeItem> treeItems = AddResourceLinks(parent, outgoingResourceLinks);
					newItems.AddRange(treeItems);
				}
				monitor.Worked(50);
				if (incomingResourceLinks != null && incomingResourceLinks.Length > 0)
				{
					IList<TreeItem> treeItems = AddResourceLinks(parent, incomingResourceLinks);
					newItems.AddRange(treeItems);
				}
				monitor.Worked(50);
				// Clearing gcSelected and raising an empty SelectionChanged makes
				// OnGlobalContextChanged treat the combo's current item as a new choice, which
				// starts title resolution; with no item chosen the handler just returns.
				gcSelected = null;
				// Invoke is synchronous, so the handler runs on the UI thread while this
				// background work waits.
				Dispatcher.Invoke((ThreadStart)delegate
				{
					globalContextCombo.RaiseEvent(new SelectionChangedEventArgs(Selector.SelectionChangedEvent, new List<ComboBoxItem>(), new List<ComboBoxItem>()));
				});
			}
			finally
			{
				monitor.Done();
			}
			return newItems;
		}

		/// <summary>
		/// Groups links by ItemType into new classification nodes under parent and returns only
		/// those new nodes. Each call has its own grouping, so an outgoing and an incoming group of
		/// the same type become two nodes.
		/// </summary>
		private List<TreeItem> AddResourceLinks(TreeItem parent, OslcResourceLink[] resourceLinks)
		{
			List<TreeItem> items = new List<TreeItem>();
			if (resourceLinks == null)
			{
				return items;
			}
			Dictionary<String, TreeItem> classifications = new Dictionary<string, TreeItem>();
			System.Uri linkTypeIconUri = SCMImageCollection.GetImageUri("related_artifact_type.gif");
			foreach (OslcResourceLink link in resourceLinks)
			{
				TreeItem itemType = null;
				classifications.TryGetValue(link.ItemType, out itemType);
				if (itemType == null)
				{
					// The group's Handle records whether its first link had an Id;
					// UpdateIncomingArtifacts removes the groups where this is false.
					bool isLinkResolved = (link.Id != null);
					itemType = new TreeItem(link.ItemType, linkTypeIconUri, parent, false, isLinkResolved);
					classifications.Add(link.ItemType, itemType);
					items.Add(itemType);
				}

				Uri iconUri = GetTypeIcon(link.Id);
				String artifactName = gcSelected == null ? com.ibm.team.scm.ui.resources.SCMUILibraryResources.UnresolvedLink: com.ibm.team.scm.ui.resources.SCMUILibraryResources.Pending;
				// The link becomes the artifact's Handle, which SelectedArtifacts, OnCopyUri and
				// FetchArtifactPreivewCompleted cast back.
				TreeItem artifact = new TreeItem(artifactName, iconUri, itemType, false, link);
				itemType.Add(artifact);
			}

			return items;
		}

		/// <summary>
		/// Ticking a classification copies its state to all its artifacts; an artifact has no sub
		/// items, so only the button state is checked again.
		/// </summary>
		private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			TreeItem classification = checkBox.DataContext as TreeItem;
			if (classification.SubItems.Count > 0)
			{
				foreach (TreeItem si in classification.SubItems)
				{
					si.IsTicked = classification.IsTicked;
				}
			}
			EvaluateDialogState();
		}

		private void SelectAllButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			SelectOrDeselectAllArtifacts(true);
		}

		private void DeselectAllButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			SelectOrDeselectAllArtifacts(false);
		}

		/// <summary>
		/// A group whose tick differs from the target is set and its children are left alone; a
		/// group already at the target has its children set directly, so mixed children are brought
		/// in line.
		/// </summary>
		private void SelectOrDeselectAllArtifacts(bool selectItems)
		{
			var items = ArtifactsTree.ItemsSource as IList<TreeItem>;
			foreach (TreeItem item in items)
			{
				if (selectItems && !item.IsTicked.Value || !selectItems && item.IsTicked.Value)
				{
					item.IsTicked = selectItems;
					continue;
				}

				foreach (TreeItem si in item.SubItems)
				{
					si.IsTicked = selectItems;
				}
			}
		}

		/// <summary>
		/// Reads only the second level, so a ticked group with no ticked children adds nothing.
		/// </summary>
		private IList<TreeItem> GetAllCheckedArtifacts()
		{
			IList<TreeItem> sItems = new List<TreeItem>();
			var items = ArtifactsTree.ItemsSource as IList<TreeItem>;
			foreach (TreeItem item in items)
			{
				foreach (TreeItem si in item.SubItems)
				{
					if (si.IsTicked.Value)
						sItems.Add(si);
				}
			}
			return sItems;
		}

		private void EvaluateDialogState(IList<TreeItem> checkedItems)
		{
			// The action button is enabled exactly when the list is non-empty.
			ButtonPanel.EnableActionButton = (checkedItems.Count > 0);
		}

		private void EvaluateDialogState()
		{
			EvaluateDialogState(GetAllCheckedArtifacts());
		}

		private void OnCopyComment(object sender, System.Windows.RoutedEventArgs e)
		{
			TreeItem item = ArtifactsTree.SelectedItem as TreeItem;
			if (item == null)
			{
				return;
			}
			// Copies the node's shown name, which after resolution is the artifact title.
			com.ibm.team.foundation.ui.util.ClipboardUtils.CopyToClipboardAsText(item.Name.Trim());
		}

		private void OnCopyUri(object sender, System.Windows.RoutedEventArgs e)
		{
			TreeItem item = ArtifactsTree.SelectedItem as TreeItem;
			if (item == null)
			{
				return;
			}
			// The copy menu is attached only when an artifact is selected, so Handle is an
			// OslcResourceLink here.
			OslcResourceLink link = item.Handle as OslcResourceLink;
			string toCopy = ConstructResourceLinkWithGlobalContext(
				link, gcSelected != null ? gcSelected.Context : null);
			com.ibm.team.foundation.ui.util.ClipboardUtils.CopyToClipboardAsText(toCopy);
		}

		/// <summary>
		/// Appends the context as a query parameter. For a link URI U and a context location L the
		/// result is U?oslc_config.context=L; with no context it is U alone.
		/// </summary>
		private String ConstructResourceLinkWithGlobalContext(OslcResourceLink resourceLink, GlobalContext globalContext)
		{
			StringBuilder builder = new StringBuilder(resourceLink.Uri);

			if (globalContext != null)
			{
				builder.Append("?");
				builder.Append("oslc_config.context");
				builder.Append("=");
				builder.Append(globalContext.LocationUri);
			}
			return builder.ToString();
		}

		private void OnGlobalContextChanged(object sender, SelectionChangedEventArgs e)
		{
			// An entry with no context lets GlobalContextUtil.SelectGlobalContext pick one;
			// globalContextData goes by ref, so that call may replace the list.
			GlobalContextComboData gcData = globalContextCombo.SelectedItem as GlobalContextComboData;
			if (gcData != null && gcData.Context == null)
			{
				gcData = GlobalContextUtil.SelectGlobalContext(
					this.repository, this.sandboxPath, gcPreferenceManager, ref globalContextData, this.client, this.Dispatcher);
			}

			// No pick, or the same context again, puts the combo back on the current one and does
			// nothing more.
			if (gcData == null || gcData.IsEqual(gcSelected))
			{
				globalContextCombo.SelectedItem = gcSelected;
				return;
			}
			// Incoming links depend on the global context. They are refetched when a context
			// was already in use, or when none were fetched because no context was saved at
			// start; otherwise the first fetch, in the constructor, already used the initial one.
			var wasPreviouslyResolved = (gcSelected != null);
			gcSelected = gcData;
			globalContextCombo.SelectedItem = gcSelected;

			// Every artifact shows Pending until FetchArtifactPreivewCompleted renames it.
			foreach (TreeItem subItem in rootItem.SubItems)
			{
				foreach (TreeItem artifact in subItem.SubItems)
				{
					artifact.Name = com.ibm.team.scm.ui.resources.SCMUILibraryResources.Pending;
				}
			}
			if (!remove)
			{
				if (wasPreviouslyResolved || incomingResourceLinks == null)
				{
					UpdateIncomingArtifacts();
				}
			}

			// With no links at all, title resolution is skipped and select and deselect all stay
			// disabled.
			var shouldResolveArtifacts = ((outgoingResourceLinks != null && outgoingResourceLinks.Length > 0) || 
				(incomingResourceLinks != null && incomingResourceLinks.Length > 0));
			EnableSelectDeselectAllButtons(shouldResolveArtifacts);
			if (!shouldResolveArtifacts)
			{
				return;
			}

			IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
				this,
				com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifactLabel);

			// Runs without blocking; the completion callback renames the nodes on return.
			new OperationRunner<GlobalContextComboData, CompactRenderingRepresentationDTO[]>(statusViewer)
			{
				IsBlocking = false
			}.Run(
				FetchArtifactPreivew, gcData, FetchArtifactPreivewCompleted);
		}

		private void EnableSelectDeselectAllButtons(bool enable)
		{
			selectAllButton.IsEnabled = enable;
			deSelectAllButton.IsEnabled = enable;
		}

		/// <summary>
		/// Replaces the incoming groups after a context change. Groups whose first link had no Id
		/// are removed, walking backward so removals do not shift the indexes still to visit. The
		/// links are then fetched again with the new gcSelected and grouped under the root.
		/// </summary>
		private void UpdateIncomingArtifacts()
		{
			int count = rootItem.SubItems.Count;
			for (int i = count; i > 0; i--)
			{
				TreeItem subItem = rootItem.SubItems[i - 1];
				if (subItem.Handle != null && (bool)subItem.Handle == false)
				{ //handle = isResolved
					rootItem.RemoveAt(i - 1);
				}
			}

			incomingResourceLinks = null;
			IProgressViewer statusViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(
				this, com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifacts);
			new OperationRunner<object, object>(statusViewer)
			{
				// The lines after this run read incomingResourceLinks; if it is still null,
				// AddResourceLinks returns no groups.
				IsBlocking = true
			}.Run(delegate (object input, IProgressMonitor monitor)
			{
				FetchIncomingArtifacts(monitor);
				return null;
			},
			null,
			delegate (object input, object result, bool isCanceled, Exception exception)
			{
				return;
			});

			List<TreeItem> treeItems = AddResourceLinks(rootItem, incomingResourceLinks);
			foreach (TreeItem item in treeItems)
			{
				rootItem.Add(item);
			}
		}

		/// <summary>
		/// Resolves every outgoing and then every incoming link URI against gcData's context in one
		/// service call and returns the rendered previews; progress is 100 units for that call.
		/// </summary>
		private CompactRenderingRepresentationDTO[] FetchArtifactPreivew(GlobalContextComboData gcData, IProgressMonitor monitor)
		{
			CompactRenderingRepresentationDTO[] linksPreview = null;
			try
			{
				ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifactLabel, 100);
				ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(this.repository);
				IVSClientService service = serviceInterfaceManager.GetModeledRestServiceInterface<IVSClientService>();
				List<string> resourceLinksWithContext = new List<string>();
				if (outgoingResourceLinks != null)
				{
					foreach (OslcResourceLink outgoingResourceLink in outgoingResourceLinks)
					{
						resourceLinksWithContext.Add(ConstructResourceLinkWithGlobalContext(outgoingResourceLink, gcData.Context));
					}
				}
				if (incomingResourceLinks != null)
				{
					foreach (OslcResourceLink incomingResourceLink in incomingResourceLinks)
					{
						resourceLinksWithContext.Add(ConstructResourceLinkWithGlobalContext(incomingResourceLink, gcData.Context));
					}
				}

				ParamsGetCompactRenderingRepresentrations parmsCompactRenderingRep = new ParamsGetCompactRenderingRepresentrations();
				parmsCompactRenderingRep.uri = resourceLinksWithContext.ToArray();
				linksPreview = service.getCompactRenderingRepresentations(
					parmsCompactRenderingRep, new SubProgressMonitor(monitor, 100));

				monitor.Worked(100);
			}
			finally
			{
				monitor.Done();
			}
			return linksPreview;
		}

		private void FetchArtifactPreivewCompleted(GlobalContextComboData gcData, CompactRenderingRepresentationDTO[] linksPreview, bool isCancelled, Exception exception)
		{
			// A cancelled run keeps the Pending names as they are.
			if (isCancelled)
			{
				return;
			}
			if (exception != null)
			{
				// After a reported failure linksPreview is null, so the loop below marks every
				// artifact unresolved.
				ExceptionHandler.HandleException(com.ibm.team.scm.ui.resources.SCMUILibraryResources.FetchArtifactLabel, com.ibm.team.scm.ui.resources.SCMUILibraryResources.GeneralFailedMessage, exception);
			}
			Dictionary<String, String> linkPreviewHtml = new Dictionary<string, string>();
			if (linksPreview != null && linksPreview.Length > 0)
			{
				foreach (CompactRenderingRepresentationDTO linkPreview in linksPreview)
				{
					if (linkPreview.Error == null)
					{
						// Titles are HTML-decoded, then line-break characters and surrounding
						// white space are trimmed.
						String newArtifactTitle = System.Web.HttpUtility.HtmlDecode(linkPreview.Title);
						newArtifactTitle = newArtifactTitle.Trim(Environment.NewLine.ToCharArray()).Trim();
						// When two previews share an About URI, the first one's title is kept.
						if (!linkPreviewHtml.ContainsKey(linkPreview.About))
						{
							linkPreviewHtml.Add(linkPreview.About, newArtifactTitle);
						}
					}
				}
			}

			Uri iconUnresolvedUri = SCMImageCollection.GetImageUri("related_artifact_unresolved.gif");
			foreach (TreeItem itemType in rootItem.SubItems)
			{
				if (itemType.SubItems.Count == 0)
				{
					continue;
				}
				foreach (TreeItem artifact in itemType.SubItems)
				{
					OslcResourceLink resourceLink = artifact.Handle as OslcResourceLink;
					String newArtifactTitle = null;
					// Lookup uses the plain link URI without the context query, so a preview is
					// matched when its About equals that URI.
					linkPreviewHtml.TryGetValue(resourceLink.Uri, out newArtifactTitle);
					if (newArtifactTitle != null)
					{
						artifact.Name = newArtifactTitle;
						continue;
					}
					// Artifacts without a matching preview are renamed UnresolvedLink and get the
					// unresolved icon; resolved ones keep their type icon.
					artifact.Name = com.ibm.team.scm.ui.resources.SCMUILibraryResources.UnresolvedLink;
					artifact.Icon = iconUnresolvedUri;
				}
			}
		}

		/// <summary>
		/// Stores the chosen context, if it has one, and always writes the preferences, on both the
		/// action and the cancel path.
		/// </summary>
		private void MarkAndSaveGlobalContext()
		{
			if (gcSelected != null && gcSelected.Context != null)
			{
				gcPreferenceManager.SaveGlobalContext(gcSelected.Context);
			}
			gcPreferenceManager.Save();
		}

		public override void PerformAction()
		{
			MarkAndSaveGlobalContext();
			base.PerformAction();
		}

		public override void CancelAction()
		{
			MarkAndSaveGlobalContext();
			base.CancelAction();
		}

		private void OnArtifactsTreeSelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			TreeItem item = ArtifactsTree.SelectedItem as TreeItem;
			if (item == null)
			{
				return;
			}
			// Classification nodes have the root as parent; only artifacts get the copy menu.
			if (!item.Parent.Equals(rootItem))
			{//is artifact
				ArtifactsTree.ContextMenu = ArtifactsTree.Resources["CopyContextMenu"] as ContextMenu;
				return;
			}
			ArtifactsTree.ContextMenu = null;
		}

		/// <summary>
		/// Walks up the visual tree from the clicked element to its TreeViewItem and selects it, so
		/// the context menu and copy handlers act on the node under the pointer, not on the earlier
		/// selection.
		/// </summary>
		private void OnArtifactsTreeMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			DependencyObject obj = e.OriginalSource as DependencyObject;
			while (obj != null && !(obj is TreeViewItem))
			{
				obj = VisualTreeHelper.GetParent(obj);
			}
			if (obj != null)
			{
				(obj as TreeViewItem).IsSelected = true;
			}
		}
	}
}
