using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What a check-in does with files whose content does not match their encoding. The instruction
    /// is the one the commit dilemma sends, so an answer set here goes with the rerun of the check-
    /// in.
    /// </summary>
    public class EncodingDilemma
    {
        public ParmsEncodingDilemmaHandler Instruction { get; private set; }

        public EncodingDilemma(ParmsEncodingDilemmaHandler instruction)
        {
            Instruction = instruction;
        }
    }
}
