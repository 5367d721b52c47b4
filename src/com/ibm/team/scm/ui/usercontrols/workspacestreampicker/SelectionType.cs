/*
 * Picker selection kinds STREAM, WORKSPACE and COMMON, valued 0, 1 and 2.
 */
namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
    {
    public enum SelectionType
        {
        STREAM,
        WORKSPACE,
        COMMON,
        }
    }
