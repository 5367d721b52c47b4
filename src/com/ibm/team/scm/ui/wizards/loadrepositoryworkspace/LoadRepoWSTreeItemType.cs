/*
 * Tree node kinds PROJECT_AREA, STREAM, COMPONENT and FOLDER, valued 0 through 3.
 */
namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public enum LoadRepoWSTreeItemType
    {
        PROJECT_AREA,
        STREAM,
        COMPONENT,
        FOLDER
    }
}
