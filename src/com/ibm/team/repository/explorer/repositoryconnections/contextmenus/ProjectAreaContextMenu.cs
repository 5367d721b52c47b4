namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    /// <summary>
    /// The shell folder's menu of the project areas: the same menu as the team artifacts navigator's.
    /// </summary>
    class ProjectAreaContextMenu : com.ibm.team.process.ui.teamartifacts.contextmenus.ProjectAreaContextMenu
    {
    }
}
