namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    /// <summary>
    /// Handles the opening of a work item in the quick edit dialog; gets the work item's item id.
    /// </summary>
    public delegate void QuickEditWorkItemEventHandler(string workItemItemId);
}
