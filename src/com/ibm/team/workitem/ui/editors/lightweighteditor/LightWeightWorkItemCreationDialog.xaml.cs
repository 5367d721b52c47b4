/*
 * Hosts the lightweight editor control inside a dialog and keeps the dialog's buttons and error
 * panel in step with the control's state. The constructor stores the input and initial texts, then
 * registers callbacks so the control can push button enablement and error message changes back to
 * the dialog. InitializeEditorControl must be called after construction to build the editor from
 * the stored values. PerformAction asks the control to create the work item and passes on to the
 * base action only when that creation did not fail. CreatedWorkitem then reads the result from the
 * control.
 */
using System.Windows;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;


namespace com.ibm.team.workitem.ui.editors.lightweighteditor
{
    /// <summary>
    /// Interaction logic for LightWeightWorkItemCreationDialog.xaml
    /// </summary>
    public partial class LightWeightWorkItemCreationDialog : RTCDialog
    {
        /// <summary>
        /// Kept only until InitializeEditorControl hands them to the editor control.
        /// </summary>
        private readonly string initialSummary;
        private readonly string initialDescription; 
        private readonly OpenWorkItemEditorData input;

        public LightWeightWorkItemCreationDialog(DependencyObject parent, OpenWorkItemEditorData input, string initialSummary, string initialDescription)
        {
            this.initialSummary=initialSummary;
            this.initialDescription=initialDescription;
            this.input = input;
            InitializeComponent();
            // The button panel is given this dialog as its action handler.
            buttonPanel.SetActionHandler(this);
            this.Title = WorkItemUILibraryResources.LighweightWorkItemCreator_CREATE_WORK_ITEM;
            tblock_detail.Text =  WorkItemUIConstants.LightweightWorkItemCreator_FillInDetailsLabel;

            // These callbacks let the control refresh the buttons and the error panel whenever its
            // own state changes. MessageBoard gives it the text block for progress messages.
            EditorControl.ActionChangeHandler = new LightWeightEditorControl.EnabledActionChangedDelegate(ChangeButtonEnablement);
            EditorControl.ErrorMessageChangeHandler = new LightWeightEditorControl.ErrorMessageChangedDelegate(UpdateErrorMessage);
            EditorControl.MessageBoard = tblock_ProgressMessage;

            WPFUtil.ParentToWin32Window(parent, this);
        }

        public void InitializeEditorControl()
        {
            bool hasPresentation;
            // When the control reports that a presentation exists, the generic "fill in details"
            // text set in the constructor is cleared.
            EditorControl.InitializeEditorControl(this, input, initialSummary, initialDescription, out hasPresentation);
            if(hasPresentation)
            {
                tblock_detail.Text = string.Empty;
            }
        }

        /// <summary>
        /// The WorkItemSummary of the created work Item
        /// </summary>
        public WorkItemSummary CreatedWorkitem
        {
            get
            {
                return EditorControl.CreatedWorkItem;
            }
        }

        private OpenWorkItemEditorData CreateInputObject(LightweightWorkItemCreationContext context)
        {
            ITeamRepository repository = context.TeamRepository;
            OpenWorkItemEditorData input = new OpenWorkItemEditorData(repository, null, -1) { ProjectArea = context.ProjectArea};
            return input;
        }

        /// <summary>
        /// Updates the enablement of the action buttons based on the state of the Editor control
        /// </summary>
        private void ChangeButtonEnablement()
        {
            buttonPanel.EnableActionButton = EditorControl.isActionEnabled;
            buttonPanel.EnableCancelButton = EditorControl.isCancelEnabled;
        }

        /// <summary>
        /// Updates the visibility of the error message panel and the error message displayed.
        /// </summary>
        private void UpdateErrorMessage()
        {
            // Only a null message hides the panel; an empty string still counts as a message and
            // keeps the panel visible. Hidden keeps the panel's layout space, unlike Collapsed.
            bool showTheMessage = !(EditorControl.ErrorMessage == null);
            tblock_ErrorMessage.Text = EditorControl.ErrorMessage;

            panel_Message.Visibility = showTheMessage ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// This function gets called when the OK button is called.
        /// </summary>
        public override void PerformAction()
        {
            EditorControl.PerformCreateWorkItemOperation();
            // On failure the base action is skipped, so the dialog stays as it is and the user can
            // correct the input.
            if (!EditorControl.ActionFailed)
            {
                base.PerformAction();
            }
        }
    }
}
