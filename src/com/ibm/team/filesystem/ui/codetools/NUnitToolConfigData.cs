/*
 * Unit-test configuration that takes its tool ID, name and command from the constructor arguments
 * and its remaining settings from the XML parsed by AbstractUnitTestToolConfigData. The base
 * constructor parses before the fields below are assigned, so none of them is available during
 * parsing.
 */
using System;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.filesystem.ui.codetools
{
    class NUnitToolConfigData : AbstractUnitTestToolConfigData
    {
        private string toolID;
        private string toolName;
        private string toolCommand;

        public NUnitToolConfigData( bool overrulable, String configXML, String toolID, String toolName, String toolCommand) : base(overrulable, configXML)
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
