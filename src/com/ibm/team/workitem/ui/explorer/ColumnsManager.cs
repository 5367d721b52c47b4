namespace com.ibm.team.workitem.ui.explorer
{
    /// <summary>
    /// Manages the columns of a list whose rows are of type T.
    /// </summary>
    public class ColumnsManager<T>
    {
    }
}
