/*
 * Builds a compare-tool settings page that edits external two-way compare and three-way merge tool
 * preferences held in MsScciPreferenceManager.DefaultInstance. The constructor copies the known
 * tool preferences into Tools, selects the current tool and sets the radio buttons from the stored
 * compare action. Each edit handler looks up the selected tool's preference object by name and
 * writes the field straight into it while the user types. The save handler records the chosen tool
 * or resets editor preferences, rebuilds the compare editor options and stores them. As a shared
 * page, it forwards navigation, header and validation calls to ParentControl only after a parent
 * has been assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.wpf;
using System.ComponentModel;
using System.Windows.Markup;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common.@internal.preferences;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using com.ibm.team.msscci.common.clientenv;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui;
using System.Windows.Automation.Peers;



namespace com.ibm.team.msscci.common.ui.dialogs
{
    public partial class CompareTools : ISharedPageControl, INotifyPropertyChanged
    {        
        /// <summary>
        /// Collection of tool preferences shown for selection; it is filled once in the constructor
        /// and not changed elsewhere in this class.
        /// </summary>
        public WorkerThreadObservableCollection<IComparetoolPreferences> Tools
        {
            get { return this.tools; }
        }
        private WorkerThreadObservableCollection<IComparetoolPreferences> tools = new WorkerThreadObservableCollection<IComparetoolPreferences>();       
        
        private const String COMPARE_PROPERTIES_ALWAYS ="always";
        private const String COMPARE_PROPERTIES_NEVER ="never";
        private const String COMPARE_PROPERTIES_PROMPT ="prompt";
       

        /// <summary>
        /// All reads and writes in this class go through the shared default preference manager, so
        /// edits made here are seen by any other code using that instance.
        /// </summary>
        private MsScciPreferenceManager prefs = MsScciPreferenceManager.DefaultInstance;

        /// <summary>
        /// Becomes true only when ParentControl is assigned; every call that forwards to the parent
        /// checks it first, so until then those calls do nothing.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Starts true and is changed only through the SupportsCompare property.
        /// </summary>
        private bool supportsCompare = true;
        private bool useExternal;
        private String twoWayExecutable;
        private String twoWayLocalArgs;
        private String twoWayRemoteArgs;
        private bool supportsMerge;
        private String threeWayExecutable;
        private String threeWayArguments;
        /// <summary>
        /// Backing field for SelectedTool; the text-changed handlers dereference it, so it must be
        /// set before any of those handlers run.
        /// </summary>
        private IComparetoolPreferences selectedTool;
        private ISharedPageControl parentControl;
        private String thirdLevelLink;
        private String fourthLevelLink;        

        #region Setup

        /// <summary>
        /// The parent is used to set this window's Win32 owner; the tool list and SelectedTool are
        /// set before InitializeOptions, so the radio buttons are checked after the tool state is
        /// in place.
        /// </summary>
        public CompareTools(DependencyObject parent)
        {
            InitializeComponent();
            this.Title = JazzScmScciResourcesUtil.CompareToolsDialogTitle;
            WPFUtil.ParentToWin32Window(parent, this);
           
            // Copies each current tool preference object into Tools, so the list holds those same
            // objects rather than new ones.
            foreach (IComparetoolPreferences tool in prefs.ExternalCompareToolPreferences.CurrentComparePreferences)
            {
                Tools.Add(tool);
            }

            
            // Chooses the current tool after Tools is filled; the SelectedTool setter raises
            // PropertyChanged for it.
            this.SelectedTool = prefs.ExternalCompareToolPreferences.CurrentTool; 
           
           


            #region labelsandbuttons
            // Every visible label, group header and button caption comes from the localized
            // resource class, not from fixed text.
            this.accessTxtUseExternalCompareTool.Text = JazzScmScciResourcesUtil.UseExternalCompareTitle;

            this.lblExternalCompareToolToUse.Content = JazzScmScciResourcesUtil.ExternalCompareToolToUse; //toollabel

            this.grpTwoWayCompare.Header=JazzScmScciResourcesUtil.TwoWayCompare;
            this.lblLocationofExecutable.Content = JazzScmScciResourcesUtil.LocationofExecutable;
            this.btnBrowseEllipse1.Content = JazzScmScciResourcesUtil.BrowseEllipse;
            this.lblLocalCompareArguments.Content = JazzScmScciResourcesUtil.LocalCompArgs;
            this.lblRemoteCompareArguments.Content = JazzScmScciResourcesUtil.RemoteCompArgs;

            this.grpThreeWayConflictCompare.Header = JazzScmScciResourcesUtil.ThreeWayConflict;
            this.Merge_CheckBox.Content = JazzScmScciResourcesUtil.Supports3WayConflict;
            this.lblLocationofExecutable2.Content = JazzScmScciResourcesUtil.LocationofExecutable;
            this.MergeBrowse_Button.Content = JazzScmScciResourcesUtil.BrowseEllipse;
            this.lblArguments.Content = JazzScmScciResourcesUtil.Arguments;

            this.txtDefaultActionCompare.Text = JazzScmScciResourcesUtil.DefaultActionCompare;
            this.Prompt_RadioButton.Content = JazzScmScciResourcesUtil.PromptForAction;
            this.UseInternal_RadioButton.Content = JazzScmScciResourcesUtil.OpenDefaultCompareTool;
            this.UseExternal_RadioButton.Content = JazzScmScciResourcesUtil.DontOpenInDefaultCompareTool;

            this.Save_Button.Content = JazzScmScciResourcesUtil.Save;
            this.Cancel_Button.Content = JazzScmScciResourcesUtil.Cancel;
            this.Restore_Button.Content = JazzScmScciResourcesUtil.RestoreDefaults; 
            #endregion

          


            // Runs last, once the controls exist, so the radio button matching the stored action
            // can be checked.
            this.InitializeOptions();
            
        }

        #endregion Setup

        #region PublicProperties

        /// <summary>
        /// Each public property setter stores the value and then raises PropertyChanged with the
        /// property name, so UI bound to the name sees the change.
        /// </summary>
        public bool UseExternal
        {
            get
            {
                return this.useExternal;
            }
            set
            {
                this.useExternal = value;
                OnPropertyChanged("UseExternal");
            }
        }

        public bool SupportsCompare
        {
            get
            {
                return this.supportsCompare;
            }
            set
            {
                this.supportsCompare = value;
                OnPropertyChanged("SupportsCompare");
            }
        }


        public String TwoWayExecutable
        {
            get
            {
                return this.twoWayExecutable;
            }
            set
            {
                this.twoWayExecutable = value;
                OnPropertyChanged("TwoWayExecutable");
            }
        }

        public String TwoWayLocalArguments
        {
            get
            {
                return this.twoWayLocalArgs;
            }
            set
            {
                this.twoWayLocalArgs = value;
                OnPropertyChanged("TwoWayLocalArguments");
            }

        }

        public String TwoWayRemoteArguments
        {
            get
            {
                return this.twoWayRemoteArgs;
            }
            set
            {
                this.twoWayRemoteArgs = value;
                OnPropertyChanged("TwoWayRemoteArguments");
            }
        }

        public bool SupportsMerge
        {
            get
            {
                return this.supportsMerge;
            }
            set
            {
                this.supportsMerge = value;
                OnPropertyChanged("SupportsMerge");
            }
        }

        public String ThreeWayExecutable
        {
            get
            {
                return this.threeWayExecutable;
            }
            set
            {
                this.threeWayExecutable = value;
                OnPropertyChanged("ThreeWayExecutable");
            }
        }

        public String ThreeWayArguments
        {
            get
            {
                return this.threeWayArguments;
            }
            set
            {
                this.threeWayArguments = value;
                OnPropertyChanged("ThreeWayArguments");
            }
        }
        /// <summary>
        /// Setting this does not refill the text fields by itself; PopulateFields copies the tool's
        /// values when the tool list selection changes or defaults are restored.
        /// </summary>
        public IComparetoolPreferences SelectedTool
        {
            get
            {
                return this.selectedTool;
            }
            set
            {
                this.selectedTool = value;
                OnPropertyChanged("SelectedTool");

            }
        }
        

        #endregion PublicProperties

        #region PublicMethods

        /// <summary>
        /// Maps the stored action code to a radio button: 1 checks the external option, 0 the
        /// internal option, and any other value, such as -1 or 7, checks the prompt option. It then
        /// copies the stored external-editor flag into UseExternal.
        /// </summary>
        public void InitializeOptions()
        {
           
            switch (prefs.ExternalCompareToolPreferences.CompareAction)
            {
                case 1:
                    this.UseExternal_RadioButton.IsChecked = true;
                    break;
                case 0:
                    this.UseInternal_RadioButton.IsChecked = true;
                    break;
                default:
                    this.Prompt_RadioButton.IsChecked = true;
                    break;
            }

            this.UseExternal = prefs.ExternalCompareToolPreferences.UseExternalEditor;

            

        }

        #endregion PublicMethods

        #region PrivateMethods

        /// <summary>
        /// Opens a file picker seeded from the text box; when the box is empty it starts in Program
        /// Files, otherwise it uses the box text as the initial directory.
        /// </summary>
        private void BrowseExecutable(TextBox textBox)
        {
            OpenFileDialog execFile = new OpenFileDialog();         
            execFile.InitialDirectory = (string.IsNullOrEmpty(textBox.Text)) ?
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : textBox.Text;
            // Filter shows every file type under a single entry.
            execFile.Filter = "(*.*)|*.*";
            // Asks the dialog to put back the process's current directory after it closes, so
            // browsing does not change where relative paths resolve.
            execFile.RestoreDirectory = true;

            // Any result except Cancel replaces the text box content with the chosen path;
            // changing the text then raises its TextChanged event.
            if (execFile.ShowDialog() != System.Windows.Forms.DialogResult.Cancel) 
            {
                //Get the path of specified file
                textBox.Text = execFile.FileName;                              
            }
        }
                         

        /// <summary>
        /// Copies a tool's settings into the bound properties; a null tool leaves every field as it
        /// was.
        /// </summary>
        private void PopulateFields(IComparetoolPreferences tool)
        {
            if (tool != null)
            {
                this.TwoWayExecutable = tool.TwoWayCompareExecutable;
                this.TwoWayLocalArguments = tool.TwoWayLocalArgs;
                this.TwoWayRemoteArguments = tool.TwoWayRemoteArgs;
                this.SupportsMerge = tool.SupportsThreeWayCompare;
                // For a tool without three-way support, the merge executable and arguments are set
                // to empty strings rather than kept from the previously shown tool.
                if (tool.SupportsThreeWayCompare)
                {
                    this.ThreeWayExecutable = tool.ThreeWayCompareExecutable;
                    this.ThreeWayArguments = tool.ThreeWayCompareArgs;
                }
                else
                {
                    this.ThreeWayExecutable = String.Empty;
                    this.ThreeWayArguments = String.Empty;
                }
            }
        }

        #endregion PrivateMethods

        #region EventHandlers

        private void BrowseCompare_Click(object sender, RoutedEventArgs e)
        {
            BrowseExecutable(Compare_TextBox);
        }

        private void BrowseMerge_Click(object sender, RoutedEventArgs e)
        {
            BrowseExecutable(Merge_TextBox);
        }

        private void External_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Writes the checkbox state straight to the stored external-editor flag, so it changes
            // before Save is pressed.
            this.prefs.ExternalCompareToolPreferences.UseExternalEditor = this.External_CheckBox.IsChecked.Value;
        }

        private void ToolsBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads SelectedTool instead of the event arguments, so it relies on SelectedTool
            // already holding the new choice when this runs.
            this.PopulateFields(this.SelectedTool);
        }

        private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            prefs.ExternalCompareToolPreferences.GetDefaultTool(this.SelectedTool);
            // Resets the selected tool object in place and then refills the fields so the shown
            // values match the defaults.
            this.SelectedTool.SetDefault();
            this.PopulateFields(this.SelectedTool);
        }

        /// <summary>
        /// Finds the selected tool's preference object by name and records the merge checkbox state
        /// on it right away.
        /// </summary>
        private void MergeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            String toolName = this.SelectedTool.Name;
            IComparetoolPreferences tool = prefs.ExternalCompareToolPreferences.GetDefaultTool(toolName);
            tool.SupportsThreeWayCompare = this.Merge_CheckBox.IsChecked.Value; 
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // When the external editor is off, editor preferences are reset; otherwise the
            // selected tool's name is stored as the current tool.
            if (!this.prefs.ExternalCompareToolPreferences.UseExternalEditor)
            {
                this.prefs.ExternalCompareToolPreferences.ResetEditorPreferences();
            }
            else
            {
                this.prefs.ExternalCompareToolPreferences.CurrentToolName = SelectedTool.Name;
            }
            

            // Compare editor options are rebuilt from the selected tool plus the stored action
            // code and external flag, which the radio button and checkbox handlers have already
            // updated.
            OpenCompareEditor.Options = 
                MsscciCompareOptions.GetCompareEditorOptions(
                this.SelectedTool,
                MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.CompareAction,
                MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.UseExternalEditor);

            // Writes the external compare settings to storage only after the options and current
            // tool name are set, then closes the window.
            MsScciPreferenceManager.DefaultInstance.ExternalCompareToolPreferences.StoreExternalCompareEditor();

            this.Close();
        }

        /// <summary>
        /// Only returns to the parent page, and only when a parent has been assigned; it does not
        /// undo edits already written to the tool objects.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.initialized)
            {
                this.ParentControl.MakeVisible();
            }
        }


        private void Compare_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // A Backspace key-down in this text box is marked handled, so later handlers along the
            // route treat the key as already processed.
            if (e.Key == Key.Back)
            {
                e.Handled = true; 
            }
        }


        /// <summary>
        /// Each text-changed handler below resolves the selected tool by name with GetDefaultTool
        /// and writes one field into it, so every keystroke or browse result is applied
        /// immediately.
        /// </summary>
        private void Compare_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String toolName = this.SelectedTool.Name;
            IComparetoolPreferences tool = prefs.ExternalCompareToolPreferences.GetDefaultTool(toolName);
            tool.TwoWayCompareExecutable = this.Compare_TextBox.Text;
        }

        private void CompareLocalArguments_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String toolName = this.SelectedTool.Name;
            IComparetoolPreferences tool = prefs.ExternalCompareToolPreferences.GetDefaultTool(toolName);
            tool.TwoWayLocalArgs = this.CompareLocalArguments_TextBox.Text;
        }

        private void CompareRemoteArguments_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String toolName = this.SelectedTool.Name;
            IComparetoolPreferences tool = prefs.ExternalCompareToolPreferences.GetDefaultTool(toolName);
            tool.TwoWayRemoteArgs = this.CompareRemoteArguments_TextBox.Text;
        }

        private void Merge_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String toolName = this.SelectedTool.Name;
            IComparetoolPreferences tool = prefs.ExternalCompareToolPreferences.GetDefaultTool(toolName);
            tool.ThreeWayCompareExecutable = this.Merge_TextBox.Text;
        }

        private void MergeArguments_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            String toolName = this.SelectedTool.Name;
            IComparetoolPreferences tool = prefs.ExternalCompareToolPreferences.GetDefaultTool(toolName);
            tool.ThreeWayCompareArgs = this.MergeArguments_TextBox.Text;
        }  

        /// <summary>
        /// The three action radio buttons store the codes -1 (prompt), 0 (internal) and 1
        /// (external), matching the mapping read back in InitializeOptions.
        /// </summary>
        private void Prompt_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.prefs.ExternalCompareToolPreferences.CompareAction = -1;
        }

        private void UseInternal_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.prefs.ExternalCompareToolPreferences.CompareAction = 0;
        }

        private void UseExternal_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.prefs.ExternalCompareToolPreferences.CompareAction = 1;
        }

                   
        #endregion EventHandlers




        #region ISharedPageControl

        /// <summary>
        /// Sets this page's third-level link from a resource key string and clears the fourth
        /// level; the setters pass both on to the parent once initialized.
        /// </summary>
        private void SetLinkData()
        {

            ThirdLevelLink = "ScmWinExplorerResources.Compare_Tools_Link";
            FourthLevelLink = string.Empty;
        }

        /// <summary>
        /// Shows the page, pushes its title and summary resource keys to the parent, updates the
        /// link trail and registers this page as the current one on LinksHandler.
        /// </summary>
        public void MakeVisible()
        {
            Visibility = Visibility.Visible;
            SetTopPanel("ScmWinExplorerResources.Compare_Tools_Title", "ScmWinExplorerResources.Compare_Tools_Summary");
            SetLinkData();
            LinksHandler.CurrentPage = this;
        }

        public void SetTopPanel(String panelTitle, String panelSummary)
        {
            if (initialized)
            {
                ParentControl.SetTopPanel(panelTitle, panelSummary);
            }
        }

        /// <summary>
        /// Assigning a parent, even null, sets initialized to true; it is never set back to false
        /// in this class.
        /// </summary>
        public ISharedPageControl ParentControl
        {
            get { return parentControl; }
            set
            {
                this.parentControl = value;
                this.initialized = true;
            }
        }

        public BrowseLinksHandler LinksHandler
        {
            get;
            set;
        }

        /// <summary>
        /// The first-level link goes two steps up, showing the parent's own parent page.
        /// </summary>
        public void OnClickFirstLevelLink()
        {
            if (initialized)
            {
                ParentControl.ParentControl.MakeVisible();
            }
        }

        /// <summary>
        /// The second-level link shows the direct parent page.
        /// </summary>
        public void OnClickSecondLevelLink()
        {
            if (initialized)
            {
                ParentControl.MakeVisible();
            }
        }

        public void OnClickThirdLevelLink()
        {
        }

        /// <summary>
        /// Validation messages are not shown here; they are passed to the parent when one is
        /// assigned and dropped otherwise.
        /// </summary>
        public void SetValidationError(String message)
        {
            if (initialized)
            {
                ParentControl.SetValidationError(message);
            }
        }

        public void ClearValidationError()
        {
            if (initialized)
            {
                ParentControl.ClearValidationError();
            }      
          
        }

        public void Cleanup()
        {
            //Do nothing as of now
        }

        /// <summary>
        /// The first- and second-level links cannot be read or set on this page; both accessors
        /// throw NotSupportedException.
        /// </summary>
        public String FirstLevelLink
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public String SecondLevelLink
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The value is always stored locally and is copied to the parent only once initialized, so
        /// links set before a parent exists are not forwarded later by this setter.
        /// </summary>
        public String ThirdLevelLink
        {
            get
            {
                return this.thirdLevelLink;
            }
            set
            {
                thirdLevelLink = value;

                if (initialized)
                {
                    ParentControl.ThirdLevelLink = value;
                }                
            }
        }

        public String FourthLevelLink
        {
            get
            {
                return this.fourthLevelLink;
            }
            set
            {
                this.fourthLevelLink = value;
                if (initialized)
                {
                    ParentControl.FourthLevelLink = value;
                }                
            }
        }       
        #endregion ISharedPageControl

        #region PropertyChangedEvents

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises PropertyChanged for the named property only when at least one handler is
        /// subscribed.
        /// </summary>
        protected void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion PropertyChangedEvents
    }  
}
