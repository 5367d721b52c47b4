using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What a property change does when the MIME type it sets is not valid. By default it stops
    /// and the result lists the MIME type failures.
    /// </summary>
    public class InvalidMimeTypeDilemma
    {
        public ParmsInvalidMimeTypeDilemmaHandler Instruction { get; private set; }

        public InvalidMimeTypeDilemma()
        {
            Instruction = new ParmsInvalidMimeTypeDilemmaHandler();
            Instruction.generalInstruction = DilemmaInstructions.CANCEL;
        }

        public String InvalidMimeDilemmaGeneralInstruction
        {
            get { return Instruction.generalInstruction; }
            set { Instruction.generalInstruction = value; }
        }
    }
}
