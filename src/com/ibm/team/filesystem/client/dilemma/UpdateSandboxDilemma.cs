using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// How the sandbox is updated when an operation changes loaded files: local files that are
    /// overwritten are backed up, and content deleted in the repository is updated as deleted.
    /// </summary>
    public class UpdateSandboxDilemma
    {
        public ParmsSandboxUpdateDilemmaHandler Instruction { get; private set; }

        public UpdateSandboxDilemma()
        {
            Instruction = new ParmsSandboxUpdateDilemmaHandler();
            Instruction.backupDilemmaHandler = new ParmsBackupDilemmaHandler();
            Instruction.backupDilemmaHandler.backupEnabled = true;
            Instruction.deletedContentDilemmaHandler = new ParmsDeletedContentDilemmaHandler();
            Instruction.deletedContentDilemmaHandler.deletedContentDirection = DilemmaInstructions.CONTINUE;
        }
    }
}
