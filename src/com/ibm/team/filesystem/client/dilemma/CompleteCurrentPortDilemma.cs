using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What completing the current port does with changes that are not merged yet. By default it
    /// stops and the result lists them.
    /// </summary>
    public class CompleteCurrentPortDilemma
    {
        public ParmsCompleteCurrentPortDilemmaHandler Instruction { get; private set; }

        public CompleteCurrentPortDilemma()
        {
            Instruction = new ParmsCompleteCurrentPortDilemmaHandler();
            Instruction.unresolvedChangesInstruction = DilemmaInstructions.CANCEL;
        }
    }
}
