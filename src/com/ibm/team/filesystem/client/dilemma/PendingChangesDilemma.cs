using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What an operation does with changes that are not checked in. By default it stops and the
    /// result lists the configurations with such changes.
    /// </summary>
    public class PendingChangesDilemma
    {
        public ParmsPendingChangesDilemmaHandler Instruction { get; private set; }

        public PendingChangesDilemma()
        {
            Instruction = new ParmsPendingChangesDilemmaHandler();
            Instruction.pendingChangesInstruction = DilemmaInstructions.CANCEL;
            Instruction.pendingChangesInSubcomponentsInstruction = DilemmaInstructions.CANCEL;
        }
    }
}
