using System;

namespace com.ibm.team.workitem.common.workflow
{
    /// <summary>
    /// Bit flags for state groups; they can be ORed together to select several groups at once.
    /// </summary>
    public class WorkFlowInfo
    {
        /// <summary>
        /// States of type Open
        /// </summary>
        public static int OPEN_STATES = 1; // 1 << 0
        /// <summary>
        /// States of type Closed
        /// </summary>
        public static int CLOSED_STATES = 2; // 1 << 1
        /// <summary>
        /// States of type In Progress
        /// </summary>
        public static int IN_PROGRESS_STATES = 4; // 1 << 2
        /// <summary>
        /// All states
        /// </summary>
        public static int ALL_STATES = OPEN_STATES | CLOSED_STATES | IN_PROGRESS_STATES;
    }
}
