namespace com.ibm.team.workitem.ui.explorer.settings
{
    /// <summary>
    /// A column shown in a work item list.
    /// </summary>
    public class ColumnSpec
    {
    }
}
