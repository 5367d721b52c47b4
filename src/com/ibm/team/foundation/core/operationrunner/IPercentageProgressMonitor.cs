using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A monitor with a fixed total of 100, where progress is reported as an absolute percentage.
    /// </summary>
    public interface IPercentageProgressMonitor
    {
        /// <summary>
        /// Begins work for the task. 100% of the work must be reported by this method.
        /// </summary>
        /// <param name="taskName">the name of the task</param>
        void BeginWork(String taskName);

        /// <summary>
        /// Set the current sub task's name
        /// </summary>
        String Subtask { set; }

        /// <summary>
        /// Continue executing the task until it reaches the given percentage
        /// </summary>
        /// <param name="percentage">percenatage of work done</param>
        void PercentageWorked(int percentage);

        /// <summary>
        /// Call when the progress ( 0 - 100%) is complete
        /// </summary>
        void Done();

        /// <summary>
        /// Returns true if the operation has been cancelled by the user 
        /// </summary>
        Boolean Canceled { get; }
    }
}
