using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What a check-in does with files whose line delimiters are inconsistent. The instruction is
    /// the one the commit dilemma sends, so an answer set here goes with the rerun of the check-in.
    /// </summary>
    public class LineDelimiterDilemma
    {
        public ParmsLineDelimiterDilemmaHandler Instruction { get; private set; }

        public LineDelimiterDilemma(ParmsLineDelimiterDilemmaHandler instruction)
        {
            Instruction = instruction;
        }
    }
}
