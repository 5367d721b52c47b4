/*
 * Names where an accept-as-patch operation starts: workspace, baseline or baseline set.
 */
namespace com.ibm.team.filesystem.ui.core
{
    public enum AcceptAsPatchContextEnum
    {
        Workspace,
        Baseline,
        BaselineSet
    }
}
