namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Handles an event that carries no data.
    /// </summary>
    public delegate void NoArgsEventHandler();
}
