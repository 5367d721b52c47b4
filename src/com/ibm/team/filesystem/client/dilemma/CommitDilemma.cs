/*
 * Builds one check-in dilemma handler with every instruction set to cancel and lets callers change
 * those instructions through properties. The line delimiter and encoding dilemmas are built from
 * the handler's own sub-handlers rather than new ones.
 */
using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What a check-in does with files whose line delimiters or encoding are wrong, with
    /// predecessors whose content was deleted, with non-patch shareables and with local
    /// conflicts. By default it stops on each and the result reports them.
    /// </summary>
    public class CommitDilemma
    {
        public ParmsCommitDilemmaHandler Instruction { get; private set; }

        public CommitDilemma()
        {
            Instruction = new ParmsCommitDilemmaHandler();
            // Each sub-handler is created before its instruction is assigned; setting the field on
            // a missing handler would throw.
            Instruction.lineDelimiterDilemmaHandler = new ParmsLineDelimiterDilemmaHandler();
            Instruction.lineDelimiterDilemmaHandler.generalLineDelimiterErrorInstruction = DilemmaInstructions.CANCEL;
            Instruction.encodingDilemmaHandler = new ParmsEncodingDilemmaHandler();
            Instruction.encodingDilemmaHandler.generalEncodingErrorInstruction = DilemmaInstructions.CANCEL;
            Instruction.predecessorContentDeletedInstruction = DilemmaInstructions.CANCEL;
            Instruction.nonPatchShareablesInstruction = DilemmaInstructions.CANCEL;
            Instruction.localConflictsInstruction = DilemmaInstructions.CANCEL;
            // These must follow the sub-handler creation above, since they receive those handler
            // objects; built earlier, they would get null.
            LineDelimiterDilemma = new LineDelimiterDilemma(Instruction.lineDelimiterDilemmaHandler);
            EncodingDilemma = new EncodingDilemma(Instruction.encodingDilemmaHandler);
        }

        public LineDelimiterDilemma LineDelimiterDilemma { get; private set; }

        public EncodingDilemma EncodingDilemma { get; private set; }

        /// <summary>
        /// Reads and writes the handler field directly, with no stored copy, so a set value is what
        /// Instruction carries.
        /// </summary>
        public String PredecessorContentDeletedInstruction
        {
            get { return Instruction.predecessorContentDeletedInstruction; }
            set { Instruction.predecessorContentDeletedInstruction = value; }
        }

        public String NonPatchShareablesInstruction
        {
            get { return Instruction.nonPatchShareablesInstruction; }
            set { Instruction.nonPatchShareablesInstruction = value; }
        }

        public String LocalConflictsInstruction
        {
            get { return Instruction.localConflictsInstruction; }
            set { Instruction.localConflictsInstruction = value; }
        }
    }
}
