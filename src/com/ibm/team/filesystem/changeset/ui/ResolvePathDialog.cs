using com.ibm.team.foundation.ui.wpf;
using System.Windows.Controls;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.common;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.changeset.ui
{
    public class PathItemsInfo
    {
        /// <summary>
        /// The special picker entry is recognised by this localized name, so it must match the one
        /// GetWorksapceOrStreamItem uses.
        /// </summary>
        static readonly string WorkspaceOrStream = com.ibm.team.filesystem.changeset.resources.ChangeSetExplorerResources.WorkspaceOrStream;
        private bool isBaseline;
        public bool IsSpecial { get; private set; }
        public string ItemId { get; private set; }
        public string Name { get; private set; }
        public string ItemIdType
        {
            // Only the constructor flag decides the type; the special entry reports "workspace".
            get { return this.isBaseline ? "baseline" : "workspace"; }
        }

        public PathItemsInfo(string name, string id, bool isBaseline)
        {
            this.IsSpecial = false;
            this.Name = name;
            this.ItemId = id;
            this.isBaseline = isBaseline;
        }

        public static PathItemsInfo GetWorksapceOrStreamItem()
        {
            // Empty ID plus IsSpecial marks this entry as a launcher for the picker, never a
            // result.
            return new PathItemsInfo(WorkspaceOrStream, string.Empty, false) { IsSpecial = true };
        }

        /// <summary>
        /// Checks if the WS/Stream picker is selected.
        /// </summary>
        public bool IsWorksapceOrStreamItem {
            get
            {
                return this.IsSpecial && this.Name.Equals(WorkspaceOrStream);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            var item = obj as PathItemsInfo;
            if (item != null)
            {
                // Matches by name and ID so the same workspace chosen twice is not added again to
                // the combo.
                return Name.Equals(item.Name) && ItemId.Equals(item.ItemId);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Equal items can have different hash codes, so this type is unreliable as a
            // dictionary or set key.
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Interaction logic for ResolvePathDialog.xaml
    /// </summary>
    public partial class ResolvePathDialog : System.Windows.Window
    {
        private readonly string repositoryURL;
        private PathItemsInfo selectedItem;

        /// <summary>
        /// Constructor for ResolvePathDialog
        /// </summary>
        /// <param name="parent">The Dependency Object which should be the parent of the menu item</param>
        /// <param name="repositoryURL">The repository the item ID comes from</param>
        public ResolvePathDialog(System.Windows.DependencyObject parent, string repositoryURL)
        {
            this.InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);

            this.repositoryURL = repositoryURL;
            
            InitializePathCombo();
            UpdateControls();
        }

        /// <summary>
        /// Add the workspaces to the component
        /// </summary>
        private void InitializePathCombo()
        {
            this.resolveCombo.Items.Clear();

            //Add Worksapce or stream item
            this.resolveCombo.Items.Add(PathItemsInfo.GetWorksapceOrStreamItem());

            // Nothing is preselected, so choosing the special entry raises SelectionChanged and
            // opens the picker.
            this.resolveCombo.SelectedIndex = -1;  
        }

        private void UpdateControls()
        {
            var currentItem = resolveCombo.SelectedItem as PathItemsInfo;
            // OK stays disabled until a real workspace is selected; the special entry never
            // enables it.
            okButton.IsEnabled = currentItem != null && !currentItem.IsSpecial;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // Read after DialogResult is set; both getters return null while no real item was
            // chosen.
            selectedItem = resolveCombo.SelectedItem as PathItemsInfo;
        }

        /// <summary>
        /// Returns the ID of the item selected by the user or null.
        /// </summary>
        /// <returns>The ItemID of the selected item or null if none was selected</returns>
        public string GetSelectedItem()
        {
            return this.selectedItem != null && !this.selectedItem.IsSpecial ? this.selectedItem.ItemId : null;
        }

        /// <summary>
        /// Returns the type of the item section by the user or null.
        /// </summary>
        /// <returns>The type of the selected item or null if none was selected.</returns>
        public string GetSelectedItemType()
        {
            return this.selectedItem != null && !this.selectedItem.IsSpecial ? this.selectedItem.ItemIdType: null;
        }

        private void OnPathSelect(object sender, SelectionChangedEventArgs e)
        {
            var currentItem = resolveCombo.SelectedItem as PathItemsInfo;
            // Selecting the special entry opens the workspace/stream picker instead of being a
            // choice itself.
            if (currentItem != null && currentItem.IsWorksapceOrStreamItem)
            {
                try
                {
                    BasicWorkspaceDetails shallowItem = null;
                    var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);

                    var dataContext = new WorkspaceStreamPickerDataContext(repo);

                    var dialog = new WorkspaceStreamPickerDialog(this, dataContext);
                    WPFUtil.ShowModalDialog(dialog);

                    if (dialog.DialogResult == true)
                    {
                        if ((shallowItem = dialog.SelectedWorkspace) != null)
                        {
                            var item = new PathItemsInfo(shallowItem.Name, shallowItem.ItemId, false);
                            if (!resolveCombo.Items.Contains(item))
                            {
                                resolveCombo.Items.Add(item);
                                resolveCombo.SelectedItem = item;
                            }
                            else
                            {
                                // Reselecting a workspace already listed selects the existing
                                // entry.
                                resolveCombo.SelectedIndex = resolveCombo.Items.IndexOf(item);
                            }
                        }
                        else
                        {
                            // Every path that yields no item clears the selection, so the
                            // special entry can be chosen again to reopen the picker.
                            resolveCombo.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        resolveCombo.SelectedIndex = -1;
                    }
                }
                finally
                {
                    // Runs even if opening the picker throws, so the OK button always reflects the
                    // current selection.
                    UpdateControls();
                }
            }
        }
    }
}
