namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator
{
    using System;
    using System.Windows;
    using com.ibm.team.workitem.ui.explorer.attributes;

    /// <summary>Gives the dialog that creates a work item with a few fields.</summary>
    public interface ILightWeightWorkitemUIProvider
    {
        /// <summary>Gets the workitem creation dialog.</summary>
        /// <param name="parent">Dependency object that is needed to parent the returned window.</param>
        /// <param name="context">LightweightWorkItemCreationContext</param>
        Window GetLightWeightWorkitemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context);

        /// <summary>Gets the workitem creation dialog with an initial summary and description.</summary>
        Window GetLightWeightWorkitemCreationDialog(DependencyObject parent, LightweightWorkItemCreationContext context, String initialSummary, String initialDescription);

        /// <summary>Gets the created work item; null when none was created.</summary>
        WorkItemSummary CreatedWorkItem { get; }
    }
}
