/*
 * Lists four groups of states: open, open or in progress, closed, and in progress.
 */
using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.expression.variables
{
    public enum Group
    {
        GROUP_OPEN,
        GROUP_OPEN_OR_IN_PROGRESS,
        GROUP_CLOSED,
        GROUP_IN_PROGRESS,
    }
}
