/*
 * Unit-test configuration whose tool ID, display name and command are fixed by the caller, while
 * home, components, test file and arguments come from the XML parsed in the base constructor.
 * Because that parse runs before this constructor's body, the three fields here are still null
 * while it runs.
 */
using System;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.codetools
{
    public class MSTestToolConfigData : AbstractUnitTestToolConfigData
    {
        private string toolID;
        private string toolName;
        private string toolCommand;

        public MSTestToolConfigData(bool overrulable, String configXML, String toolID, String toolName, String toolCommand) : base(overrulable, configXML)
        {
            this.toolID = toolID;
            this.toolName = toolName;
            this.toolCommand = toolCommand;           
        }

        public override string ToolID
        {
            get { return toolID; }
        }

        public override string ToolName
        {
            get { return toolName; }
        }

        public override string Command
        {
            get { return toolCommand; }
        }
    }
}
