/*
 * Flow direction choices INCOMING, OUTGOING and BOTH, valued 0 to 2.
 */
namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
    {
    public enum FlowDirectionType
        {
        INCOMING,
        OUTGOING,
        BOTH,
        }
    }
