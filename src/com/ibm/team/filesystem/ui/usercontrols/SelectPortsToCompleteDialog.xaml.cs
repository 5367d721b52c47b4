using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for SelectPortsToCompleteDialog.xaml
    /// </summary>
    public partial class SelectPortsToCompleteDialog : RTCDialog
    {
        private ObservableCollection<ChangeSetListData> changeSetDisplayList = new ObservableCollection<ChangeSetListData>();

        /// <summary>
        /// Stays empty unless PerformAction runs, so a cancelled dialog returns no ports.
        /// </summary>
        public List<ChangeSetArtifact> PortsToComplete { get; private set; }

        /// <summary>
        /// Initialize a SelectPortsToCompleteDialog
        /// </summary>
        /// <param name="portsList">A list containing all of the change sets that are incomplete</param>
        public SelectPortsToCompleteDialog(List<ChangeSetArtifact> portsList)
        {
            InitializeComponent();

            PortsToComplete = new List<ChangeSetArtifact>();

            // Set the dialog summary
            TopStackPanel.PanelSummary = FilesystemUILibraryResources.CompleteChangeSets_SelectPortsToCompleteMessage;

            // Set the dialog context
            this.portCheckListBox.DataContext = this.changeSetDisplayList;

            //Set the action button action.
            this.ButtonPanel.SetActionHandler(this);

            PopulatePortsList(portsList);
        }

        /// <summary>
        /// Load the list box singleton with the Change Sets provided
        /// </summary>
        /// <param name="portsList">A list of change sets to be displayed</param>
        private void PopulatePortsList(List<ChangeSetArtifact> portsList)
        {
            // A null list leaves the dialog empty instead of throwing.
            if (portsList != null)
            {
                foreach (ChangeSetArtifact cs in portsList)
                {
                    this.changeSetDisplayList.Add(new ChangeSetListData(cs));
                }
            }
        }

        /// <summary>
        /// Pull out the select port change sets to be completed
        /// </summary>
        public override void PerformAction()
        {
            // Ports are taken from the list box's selected items; any entry that is not
            // ChangeSetListData is ignored.
            List<object> selectedContent = this.portCheckListBox.GetSelectedItems();
            if (selectedContent != null && selectedContent.Count > 0)
            {
                foreach (object c in selectedContent)
                {
                    if (c is ChangeSetListData)
                    {
                        ChangeSetListData content = c as ChangeSetListData;
                        this.PortsToComplete.Add(content.ChangeSet);
                    }
                }
            }
            // The base action runs after PortsToComplete is filled, so callers see the picks once
            // the dialog closes.
            base.PerformAction();
        }
    }

    #region Operation data
    class ChangeSetListData
    {
        private const string SEPARATOR = " - ";
        #region Properties

        public ChangeSetArtifact ChangeSet { get; set; }

        /// <summary>
        /// Throws if the artifact or its component artifact is null.
        /// </summary>
        public ComponentSyncDTO Component
        {
            get { return ChangeSet.componentArtifact.component; }
        }

        public WorkspaceSyncDTO Workspace
        {
            get { return ChangeSet.componentArtifact.workspaceArtifact.contextWorkspace; }
        }

        public System.Windows.Media.ImageSource Image { get; set; }


        #endregion

        #region DisplayName
        public string DisplayName { get; private set; }
        #endregion

        #region Constructors

        public ChangeSetListData(ChangeSetArtifact changeSetArtifact)
        {
            this.ChangeSet = changeSetArtifact;
            this.SetDisplayName();
            this.SetImage();
        }

        /// <summary>
        /// Set the display name from the Component and Change Set 
        /// </summary>
        private void SetDisplayName()
        {
            // Display text is "component - author - comment"; an empty comment leaves a trailing
            // separator.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(this.Component.ComponentName);
            builder.Append(SEPARATOR);
            builder.Append(ChangeSet.changeSet.AuthorContributorName);
            builder.Append(SEPARATOR);
            builder.Append(ChangeSet.changeSet.ChangeSetComment);
            DisplayName = builder.ToString();
        }

        /// <summary>
        /// Set the image to use in the UI for this Change Set
        /// </summary>
        private void SetImage()
        {
            Image = FilesystemImageCollection.GetImageSource("images\\change_obj.gif");
        }
        #endregion Constructors
    }
    #endregion
}
