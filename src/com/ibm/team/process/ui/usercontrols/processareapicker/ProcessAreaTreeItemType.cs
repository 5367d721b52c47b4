/*
 * Node kinds of a process area tree: project area, team area and contributor.
 */
namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public enum ProcessAreaTreeItemType
    {
        PROJECTAREA, TEAMAREA, CONTRIBUTOR
    }
}
