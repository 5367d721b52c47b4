namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    /// <summary>
    /// The shell folder's menu of the repository connections (log on and off, connect to project areas, delete, properties): the same menu as the team artifacts navigator's.
    /// </summary>
    class RepositoryConnectionContextMenu : com.ibm.team.process.ui.teamartifacts.contextmenus.RepositoryConnectionContextMenu
    {
    }
}
