namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// Node kinds in the team artifacts tree. Roots group the object kinds that follow them.
    /// </summary>
    public enum TATreeItemType { DEFAULT, REPOSITORY_CONNECTIONS_ROOT, REPOSITORY_CONNECTIONS_OBJECT, 
        PROJECT_AREA_ROOT, PROJECT_AREA, FAVOURITES_ROOT, FAVOURITES_FOLDER, FAVOURITES_OBJECT, FEEDS_ROOT, FEEDS_OBJECT,
        MYWORKSPACES_ROOT, MY_TEAM_AREA_ROOT, TEAM_AREA_OBJECT, CONTRIBUTOR_OBJECT, WORKITEM_HISTORY_ROOT, SANDBOX_ROOT };
}
