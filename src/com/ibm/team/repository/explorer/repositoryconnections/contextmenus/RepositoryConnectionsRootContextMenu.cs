namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    /// <summary>
    /// The shell folder's menu of the repository connections root (a new repository connection): the same menu as the team artifacts navigator's.
    /// </summary>
    class RepositoryConnectionsRootContextMenu : com.ibm.team.process.ui.teamartifacts.contextmenus.RepositoryRootContextMenu
    {
    }
}
