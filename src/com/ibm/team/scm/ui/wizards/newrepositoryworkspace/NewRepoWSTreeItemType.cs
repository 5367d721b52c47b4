/*
 * Tree node kinds, valued from PROJECTAREA at 0 to DUMMY at 3.
 */
namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public enum NewRepoWSTreeItemType
    {
        PROJECTAREA,
        STREAM,
        COMPONENT,
        DUMMY
    }
}
