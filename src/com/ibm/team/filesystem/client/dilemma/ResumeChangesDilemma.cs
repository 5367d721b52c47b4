using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What a resume does when active change sets overlap, when a port is in progress and when
    /// the change sets leave a gap. By default it stops and the result reports them.
    /// </summary>
    public class ResumeChangesDilemma
    {
        public ParmsResumeDilemmaHandler Instruction { get; private set; }

        public ResumeChangesDilemma()
        {
            Instruction = new ParmsResumeDilemmaHandler();
            Instruction.activeChangeSetsOverlapDirection = DilemmaInstructions.CANCEL;
            Instruction.portInProgressDirection = DilemmaInstructions.CANCEL;
            Instruction.gapDirection = DilemmaInstructions.CANCEL;
        }
    }
}
