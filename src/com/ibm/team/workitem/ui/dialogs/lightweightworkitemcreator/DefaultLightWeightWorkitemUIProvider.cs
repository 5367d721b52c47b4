namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator
{
    using System;
    using System.Windows;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    
    /// <summary>Default Workitem LWC</summary>
    public class DefaultLightWeightWorkitemUIProvider : ILightWeightWorkitemUIProvider
    {
        
        /// <summary>
        /// Holds only the most recently created dialog; each Get call replaces it.
        /// </summary>
        private LightweightWorkItemCreationDialog lightWeightDialog;
        /// <summary>Gets the workitem creation dialog.</summary>
        /// <param name="parent">Dependency object that is needed to parent the returned window.</param>
        /// <param name="context">LightweightWorkItemCreationContext</param>
        public System.Windows.Window GetLightWeightWorkitemCreationDialog(System.Windows.DependencyObject parent, LightweightWorkItemCreationContext context)
        {
            // No initial summary or description is given, so null is passed for both.
            return GetLightWeightWorkitemCreationDialog(parent, context, null, null);
        }

        /// <summary>Returns the lightweight creation dialog.</summary>
        /// <param name="parent">The parent</param>
        /// <param name="context">The light weight workitem creation context containing the project area Id, the workitem Type and additional data.</param>
        /// <param name="initialSummary">The initial summary</param>
        /// <param name="initialDescription">The initial description</param>
        /// <returns>The window</returns>
        public System.Windows.Window GetLightWeightWorkitemCreationDialog(System.Windows.DependencyObject parent, LightweightWorkItemCreationContext context, String initialSummary, String initialDescription)
        {
            // Each call builds a new dialog and drops the reference to any earlier one.
            this.lightWeightDialog = new LightweightWorkItemCreationDialog(parent, context, initialSummary, initialDescription);
            return this.lightWeightDialog;
        }

        /// <summary>Gets the created work item.</summary>
        public com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary CreatedWorkItem
        {
            get { 
                // Null before any dialog was requested; otherwise taken from the latest dialog,
                // whatever that dialog holds.
                return (this.lightWeightDialog == null) ? null : this.lightWeightDialog.CreatedWorkItem; 
            }
        }
    }
}
