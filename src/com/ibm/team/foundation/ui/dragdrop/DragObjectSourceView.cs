namespace com.ibm.team.foundation.ui.dragdrop
{
    /// <summary>
    /// The view a drag-and-drop event comes from.
    /// </summary>
    public enum DragObjectSourceView
    {
        Other,
        Builder,
        PendingChangesView,
        ScmChangeSetView,
        TASK
    }
}
