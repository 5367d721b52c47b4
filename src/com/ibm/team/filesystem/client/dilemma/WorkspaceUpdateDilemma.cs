using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What an update of a workspace (accept, replace, rollback) does on each of its dilemmas:
    /// stale data, disconnected components, component flows and replacements, active change sets,
    /// ports, gaps, n-way conflicts, missing backup baselines, several participants, components in
    /// several hierarchies and inaccessible components. By default it stops on each and the result
    /// reports them.
    /// </summary>
    public class WorkspaceUpdateDilemma
    {
        public readonly ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDH;

        public WorkspaceUpdateDilemma()
        {
            workspaceUpdateDH = new ParmsWorkspaceUpdateDilemmaHandler();
            workspaceUpdateDH.staleDataDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.disconnectedComponentsDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.componentFlowDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.componentReplacementCandidatesDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.activeChangeSetsDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.activeChangeSetsComponentDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.activeChangeSetsOverlapDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.portInProgressDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.gapDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.nWayConflictDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.noBackupBaselineDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.multipleParticipantsDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.componentInMultipleHierarchiesDirection = DilemmaInstructions.CANCEL;
            workspaceUpdateDH.inaccessibleComponentsNotInSeedDirection = DilemmaInstructions.CANCEL;
        }
    }
}
