/*
 * Tool configuration that carries prepared error advice instead of tool settings. Its ToolID
 * matches DummyErrorTool.TOOL_ID, and DummyErrorTool.Execute returns the Advises list as the
 * analysis result. Tool home, name, arguments and command are all null because nothing is run.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.data;

namespace com.ibm.team.filesystem.ui.codetools
{
    class DummyErrorConfigData : ToolConfigData
    {
        public List<SubOperationData> Advises { get; private set; }

        public DummyErrorConfigData(bool overrulable) :
            base(overrulable)
        {
            Advises = new List<SubOperationData>(1);
        }

        public override string ToolID
        {
            get { return "com.ibm.team.com.vs.tool.AlwaysError" ; }
        }

        public override string ToolHome
        {
            get { return null; }
        }

        public override string ToolName
        {
            get { return null; }
        }

        public override string Arguments
        {
            get { return null; }
        }

        public override string Command
        {
            get { return null; }
        }

        /// <summary>
        /// Appends under a lock on the list, so concurrent callers do not interleave.
        /// </summary>
        public void AddAddvise( SubOperationData advise )
        {
            lock(Advises)
            {
                Advises.Add(advise);
            }
        }

    }
}
