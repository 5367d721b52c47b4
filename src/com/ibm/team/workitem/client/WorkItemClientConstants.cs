namespace com.ibm.team.workitem.client
{
    /// <summary>
    /// Values the work item client sends to the server.
    /// </summary>
    public class WorkItemClientConstants
    {
        /// <summary>
        /// The scope of the shared queries of a team area (the scope item is the team area).
        /// </summary>
        public const int SCOPE_TEAM_AREA = 2;
    }
}
