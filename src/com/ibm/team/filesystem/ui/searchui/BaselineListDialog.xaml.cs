using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.baselinepicker;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for BaselineListDialog.xaml
    /// </summary>
    public partial class BaselineListDialog : Window 
    {

        public BaselineListDialogData SelectedBaseline { get; private set; }

        public BaselineListDialog(DependencyObject parent, string operationHeadline)
        {
           
            // The picker and buttons exist only after InitializeComponent, so it must run first.
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            // OK starts disabled until the picker reports a valid selection.
            Button_OK.IsEnabled = false;
            baselinePicker.Initialize(parent, operationHeadline);
            // Handlers are attached after Initialize so the picker is set up before it can call
            // back.
            RegisterActionDelegates();

        }

        #region Register / Deregister action delegates

        /**
        * Register delegates with upper level.
        */
        private void RegisterActionDelegates()
        {
            baselinePicker.SelectionChangedActionHandler += OnSelectionChange;
            baselinePicker.DoubleClickActionHandler += OnMouseDoubleClick;

        }

        /**
        * Deregister delegates with the upper level
        */
        private void DeRegisterActionDelegates()
        {
            baselinePicker.SelectionChangedActionHandler = null;
            baselinePicker.DoubleClickActionHandler = null;

        }
        #endregion

        /// <summary>
        /// To show the baseline list for the selected workspace .
        /// </summary>
        /// <param name="repositoryURL"></param>
        /// <param name="componentID"></param>
        /// <param name="workspaceID"></param>
        /// <param name="workspaceName"></param>
        public void ShowBaselines(string repositoryURL, string componentID, string workspaceID, string workspaceName) 
        {
            // Fetching starts before the modal call, since ShowModalDialog blocks until the dialog
            // closes.
            baselinePicker.FetchBaselines( repositoryURL,  componentID,  workspaceID, workspaceName);
            WPFUtil.ShowModalDialog(this);
        }


        private void OnSelectionChange()
        {
            // Keeps OK in step with the picker, so it is enabled only while the selection is
            // valid.
            Button_OK.IsEnabled = baselinePicker.HasValidSelection;
        }

        /// <summary>
        /// To get the selected baseline
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            SelectedBaseline = baselinePicker.SelectedBaseline;
            // Setting DialogResult closes the modal dialog; true only when a baseline was actually
            // picked.
            this.DialogResult = SelectedBaseline != null;
            // Clears the picker callbacks so a closed dialog gets no further selection or
            // double-click events.
            DeRegisterActionDelegates();
        }

        /// <summary>
        /// To get the selected baseline on mouse double click
        /// </summary>
        private void OnMouseDoubleClick()
        {
            // Double-click ends the dialog the same way as OK, bypassing the OK button's enabled
            // state.
            SelectedBaseline = baselinePicker.SelectedBaseline;
            this.DialogResult = SelectedBaseline != null;
            DeRegisterActionDelegates();
        }

        
    }
}
