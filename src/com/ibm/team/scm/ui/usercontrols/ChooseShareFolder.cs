using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.scm.ui.resources;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for ChooseShareFolder.xaml
    /// </summary>
    public partial class ChooseShareFolder : RTCDialog
    {
        /// <summary>
        /// Holds the trimmed folder from the text box or the folder browser; it is set whenever the
        /// text is non-empty, even if the path does not yet exist.
        /// </summary>
        public String ShareFolder
        {
            get { return shareFolder; }
            set { shareFolder = value; }
        }

        private string shareFolder;

        /// <summary>
        /// Copied from the selected combo box entry only when the action is performed; null until
        /// then.
        /// </summary>
        public String SelectedSandbox { get; set; }

        /// <summary>
        /// Hides the inherited Parent member so the creator's object can be stored and read back.
        /// </summary>
        public DependencyObject Parent { get; set; }

        /// <summary>
        /// The action button starts disabled and is enabled only after a parent location has been
        /// put in the combo box and selected.
        /// </summary>
        public ChooseShareFolder(DependencyObject parent)
        {
            this.InitializeComponent();
            this.Parent = parent;
            ButtonPanel.SetActionHandler(this);
            ButtonPanel.EnableActionButton = false;
        }

        /// <summary>
        /// Method to invoke a dialog box where a folder can be chosen by the user
        /// following which the location entered by the user would be set
        /// in the textboc _Folder_Location
        /// </summary>
        /// <param name="sender">Button containing the event</param>
        /// <param name="e">event parameters for button click</param>
        private void OnBrowseLocation(Object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog browseFolder = new FolderBrowserDialog();
            // An empty starting path lets the browser open at its default location rather than at
            // a previous choice.
            browseFolder.SelectedPath = string.Empty;
            if (browseFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _Folder_Location.Text = browseFolder.SelectedPath;
                // A cancelled or empty selection leaves the current share folder and candidate
                // list as they were.
                if (!String.IsNullOrEmpty(_Folder_Location.Text))
                {
                    this.ShareFolder = _Folder_Location.Text;
                    this.ShareFolder = this.ShareFolder.Trim();
                    // Browsing computes the full candidate list directly, because the text box may
                    // never lose focus after a browse.
                    ComputePossibleSandboxes();
                }
            }
        }

        /// <summary>
        /// Relies on the action button being enabled only after an item is selected; with no
        /// selection SelectedItem is null and ToString throws.
        /// </summary>
        public override void PerformAction()
        {
            this.SelectedSandbox = this.AncestorComboBox.SelectedItem.ToString();
            base.PerformAction();
        }

        /// <summary>
        /// Method called when the text for the textbox is changed.
        /// This evaluates the parent of the text file and computes the
        /// possible sandbox parents that can be chosen for the share file.
        /// </summary>
        /// <param name="sender">containing txt_box for the file the location</param>
        /// <param name="e">event args for the text changed</param>
        private void _Folder_Location_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the text leaves ShareFolder holding the previous value.
            if (!String.IsNullOrEmpty(_Folder_Location.Text))
            {
                this.ShareFolder = _Folder_Location.Text;
                this.ShareFolder = this.ShareFolder.Trim();
                // Each keystroke offers only a single parent; the full ancestor list waits for
                // LostFocus.
                ComputeParent();
            }
        }

        /// <summary>
        /// Computes the parent location offered for the chosen folder and
        /// enables the action button when one can be offered.
        /// </summary>
        private void ComputeParent()
        {
            try
            {
                if (!String.IsNullOrEmpty(this.ShareFolder) && Directory.Exists(this.ShareFolder))
                {
                    // A folder that is already a sandbox cannot be shared, so the error is shown
                    // and the action stays disabled.
                    if (SandboxUtil.IsAnExistingSandbox(ResilientPath.GetResilientPath(this.ShareFolder)))
                    {
                        TopStackPanel.OnError(SCMUILibraryResources.EXISTING_SANDBOX_NO_SHARE);
                        ButtonPanel.EnableActionButton = false;
                    }
                    else
                    {
                        string absoluteParentFolder = String.Empty;
                        // An enclosing sandbox, if any, takes priority over the folder's own
                        // parent.
                        string fileSystemLocation = SandboxUtil.FindExistingSandboxInParentHieracrchy(this.ShareFolder);
                        if (!String.IsNullOrEmpty(fileSystemLocation))
                        {
                            absoluteParentFolder = fileSystemLocation; // this is the case when file is being shared to a sandbox folder
                        }
                        else
                        {
                            absoluteParentFolder = ResilientPath.GetDirectoryName(this.ShareFolder); // This is the case for a file system share
                        }

                        // A root folder has no directory name, so nothing is offered and the
                        // button state is left as it was.
                        if (!String.IsNullOrEmpty(absoluteParentFolder))
                        {
                            AncestorComboBox.Items.Clear();
                            AncestorComboBox.Items.Add(absoluteParentFolder);
                            AncestorComboBox.SelectedIndex = 0;
                            TopStackPanel.ClearError();
                            ButtonPanel.EnableActionButton = true;
                        }
                    }
                }
                else
                {
                    TopStackPanel.OnError(SCMUILibraryResources.CHOOSE_VALID_FOLDER_MESSAGE);
                    ButtonPanel.EnableActionButton = false;
                }
            }
            catch (Exception)
            {
                ButtonPanel.EnableActionButton = false;
                return;
            }
        }

        /// <summary>
        /// Method to compute the possible sandbox parents.
        /// This is done by taking the parent of the directory and repeating it
        /// till the parent is NULL.
        /// </summary>
        private void ComputePossibleSandboxes()
        {
            // Cleared first, so an invalid folder or an exception leaves the list empty.
            AncestorComboBox.Items.Clear();

            try
            {
                if (!String.IsNullOrEmpty(this.ShareFolder) && Directory.Exists(this.ShareFolder))
                {
                    if (SandboxUtil.IsAnExistingSandbox(ResilientPath.GetResilientPath(this.ShareFolder)))
                    {
                        TopStackPanel.OnError(SCMUILibraryResources.EXISTING_SANDBOX_NO_SHARE);
                        ButtonPanel.EnableActionButton = false;
                        return;
                    }
                    string absoluteParentFolder = SandboxUtil.FindExistingSandboxInParentHieracrchy(this.ShareFolder);
                    // Under an existing sandbox only that sandbox is offered, so the share stays
                    // inside it.
                    if (absoluteParentFolder != null)//already under a sandbox folder
                    {
                        AncestorComboBox.Items.Add(absoluteParentFolder);
                        AncestorComboBox.SelectedIndex = 0;
                        ButtonPanel.EnableActionButton = true;
                    }
                    else
                    {
                        string parent = string.Empty;
                        parent = ResilientPath.GetDirectoryName(this.ShareFolder);
                        if (!String.IsNullOrEmpty(parent))
                        {
                            AncestorComboBox.Items.Add(parent);
                            // Walks upwards until GetDirectoryName returns null at the root. For
                            // C:\a\b\c the list holds C:\a\b, C:\a, C:\.
                            while ((parent = ResilientPath.GetDirectoryName(parent)) != null)
                            {
                                // Guards against adding a path twice when the walk returns an
                                // entry already in the list.
                                if (!ResilientPath.Contains(AncestorComboBox.Items, parent))
                                {
                                    AncestorComboBox.Items.Add(parent);
                                }
                            }
                            // The nearest parent is preselected.
                            AncestorComboBox.SelectedIndex = 0;
                            ButtonPanel.EnableActionButton = true;
                        }
                    }
                }
                else
                {
                    ButtonPanel.EnableActionButton = false;
                }
            }
            catch (Exception)
            {
                ButtonPanel.EnableActionButton = false;
                return;
            }
        }

        /// <summary>
        /// Method for the event invoked when the window would dismiss focus, it calls the 
        /// compute possible sandboxes method.
        /// </summary>
        /// <param name="sender">text box control</param>
        /// <param name="e">event arg</param>
        private void _Folder_Location_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the text box refreshes the list with every ancestor, replacing the single
            // parent added while typing.
            ComputePossibleSandboxes();
        }
    }
}
