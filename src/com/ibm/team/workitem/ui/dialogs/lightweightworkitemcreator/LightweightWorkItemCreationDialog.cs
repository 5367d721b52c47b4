namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator
{
    using System;
    using System.Windows;
    using com.ibm.team.workitem.ui.editors.lightweighteditor;
    using com.ibm.team.workitem.ui.explorer.attributes;

    /// <summary>The creation dialog opened from a creation context.</summary>
    public class LightweightWorkItemCreationDialog : LightWeightWorkItemCreationDialog
    {
        /// <summary>Creates the dialog for the context's project area and work item type.</summary>
        public LightweightWorkItemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context, String initialSummary, String initialDescription)
            : base(parent, ProcessAwareLightWeightWorkitemUIProvider.CreateInputObject(context), initialSummary, initialDescription)
        {
            InitializeEditorControl();
        }

        /// <summary>Gets the created work item; null when none was created.</summary>
        public WorkItemSummary CreatedWorkItem
        {
            get { return CreatedWorkitem; }
        }
    }
}
