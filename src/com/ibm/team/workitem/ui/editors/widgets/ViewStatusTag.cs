namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Whether a row of the time sheet was loaded, added or changed since the work item was opened.
    /// </summary>
    public enum ViewStatusTag
    {
        None,
        New,
        Modified
    }
}
