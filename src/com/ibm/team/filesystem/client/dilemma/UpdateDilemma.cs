using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What an update of the workspace does with items that cannot be updated and with sibling
    /// shares that would have to be added. By default it stops and the result reports them.
    /// </summary>
    public class UpdateDilemma
    {
        public ParmsUpdateDilemmaHandler Instruction { get; private set; }

        public UpdateDilemma()
        {
            Instruction = new ParmsUpdateDilemmaHandler();
            Instruction.inaccessibleForUpdateInstruction = DilemmaInstructions.CANCEL;
            Instruction.siblingSharesToAddInstruction = DilemmaInstructions.CANCEL;
        }
    }
}
