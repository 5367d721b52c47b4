/*
 * Dialog that asks the user for a file link type and a global context. The constructor fills the
 * link-type combo from the given array and selects the first entry. It then loads global contexts
 * for the sandbox through GlobalContextUtil and a preference manager. The action button stays
 * disabled until a global context is chosen. When the user picks an entry that has no Context, the
 * change handler asks GlobalContextUtil to select one, and restores the previous choice if nothing
 * comes back. OslcResourceLink wraps a link item and reads its id and uri from whichever DTO type
 * it holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.resource;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for SelectArtifactRelationshipForLinkTypeDialog.xaml
    /// </summary>
    public partial class SelectArtifactRelationshipForLinkTypeDialog : RTCDialog
    {
        private FileLinkTypeInfoDTO[] artifactTypes;
        private readonly ObservableCollection<FileLinkTypeInfoDTO> artifactTypeData;
        private ObservableCollection<GlobalContextComboData> globalContextData;
        private GlobalContextPreferenceManager gcPreferenceManager;
        private String sandboxPath;
        private ITeamRepository repository;
        private GlobalContextComboData gcSelected;
        private IFilesystemRestClient client;

        public FileLinkTypeInfoDTO SeletectItem
        {
            get
            {
                // Null when nothing is selected or the selection is not a FileLinkTypeInfoDTO.
                return artifactTypeCombo.SelectedItem as FileLinkTypeInfoDTO;
            }
        }

        public String SelectedGlobalContext
        {
            // Null when no entry is chosen or the chosen entry carries no Context; otherwise that
            // context's LocationUri.
            get { return gcSelected == null || gcSelected.Context == null ? null : gcSelected.Context.LocationUri; }
        }

        public SelectArtifactRelationshipForLinkTypeDialog(FileLinkTypeInfoDTO[] artifactTypes, String sandboxPath, ITeamRepository repository)
        {
            InitializeComponent();
            ButtonPanel.SetActionHandler(this);
            // The button is enabled later, either when a preferred global context exists or when
            // the user selects one.
            ButtonPanel.EnableActionButton = false;
            this.artifactTypes = artifactTypes;
            this.sandboxPath = sandboxPath;
            this.repository = repository;
            artifactTypeData = new ObservableCollection<FileLinkTypeInfoDTO>();
            artifactTypeCombo.DataContext = artifactTypeData;
            foreach (FileLinkTypeInfoDTO artifactType in artifactTypes)
            {
                artifactTypeData.Add(artifactType);
            }

            // With an empty array nothing is selected, so SeletectItem returns null.
            if (artifactTypes.Length > 0)
            {
                artifactTypeCombo.SelectedIndex = 0;
            }


            gcPreferenceManager = new GlobalContextPreferenceManager(sandboxPath);
            gcSelected = null;
            globalContextData = GlobalContextUtil.FetchGlobalContexts(gcPreferenceManager, out gcSelected);
            globalContextCombo.DataContext = globalContextData;
            // The selection is cleared before the handler is attached, so this reset does not
            // reach OnGlobalContextChanged. The preferred context is set afterwards, so that step
            // does pass through the handler.
            globalContextCombo.SelectedIndex = -1;
            globalContextCombo.SelectionChanged += OnGlobalContextChanged;
            if (gcSelected != null)
            {
                globalContextCombo.SelectedItem = gcSelected;
                ButtonPanel.EnableActionButton = true;
            }

        }

        void OnGlobalContextChanged(object sender, SelectionChangedEventArgs e)
        {
            GlobalContextComboData gcItem = globalContextCombo.SelectedItem as GlobalContextComboData;

            // An entry without a Context triggers a selection through GlobalContextUtil. The REST
            // client is created on the first such pick and reused afterwards. globalContextData is
            // passed by ref, so the helper may assign a new collection to the field.
            if (gcItem != null && gcItem.Context == null)
            {
                if (client == null)
                {
                    client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new NullProgressMonitor());
                }
                gcItem = GlobalContextUtil.SelectGlobalContext(repository, sandboxPath, 
                    gcPreferenceManager, ref globalContextData, client, Dispatcher);
            }
            // When no context results, the combo returns to the previous choice, which is null if
            // there was none, and the button state is left unchanged.
            if (gcItem == null)
            {
                globalContextCombo.SelectedItem = gcSelected;
                return;
            }

            gcSelected = gcItem;
            globalContextCombo.SelectedItem = gcSelected;
            ButtonPanel.EnableActionButton = true;
        }
    }
	
    /// <summary>
    /// Pairs an item-type string with an untyped link item; Id and Uri inspect the item's runtime
    /// type.
    /// </summary>
    public class OslcResourceLink {
        private String itemType;
        private Object item;

        public OslcResourceLink(String itemType, object item) {
            this.itemType = itemType;
            this.item = item;
        }

        public string ItemType {
            get {
                return itemType;
            }
        }

        public object Item {
            get {
                return item;
            }
        }

        public string Id {
            get {
               // Only CompactOslcLinksDTO items have an id; any other item, or a null item, gives
               // null.
               CompactOslcLinksDTO link = item as CompactOslcLinksDTO;
               if (link != null) {
                   return link.LinkTypeId;
               }
               return null;
            }
        }

        public string Uri {
            get {
                // A CompactOslcLinksDTO yields its TargetUri and an IncomingFileLinkDTO yields its
                // SourceUri. For an outgoing link this is the target, and for an incoming link it
                // is the source.
                CompactOslcLinksDTO link = item as CompactOslcLinksDTO;
                if (link != null) {
                    return link.TargetUri;
                }
                IncomingFileLinkDTO compactLink = item as IncomingFileLinkDTO;
                if (compactLink != null) {
                    return compactLink.SourceUri;
                }
                return null;
            }
        }
    }
}
