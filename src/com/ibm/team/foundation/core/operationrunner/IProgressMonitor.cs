using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A monitor with a total of work units given to BeginWork. Worked calls add to that total.
    /// </summary>
    public interface IProgressMonitor
    {
        /// <summary>
        /// Begins work for the task. 100% of the work must be reported by the task
        /// and does not has to be a integer value. For example, for task W with
        /// sub tasks X1, X2, ..., Xn, one is free to assign the work to the full parent 
        /// W's work, say, 100. Then for a sub task X1, it can be assigned 25 work, and 
        /// for remaining sub tasks with 75. Then if the child tasks fully completes a parent
        /// task will show it as 100% complete. In the above situation say task X1 reports
        /// 25, then X2 reports 25 and X3 reports 25.75, then the parent task gets completed 
        /// and will start showing the progress as 100 %. If this cycle is continued, the progress
        /// can exceed 100.
        /// </summary>
        /// <param name="taskName">the name of the task</param>
        /// <param name="work">the work for the given task</param>
        void BeginWork(String taskName, int work);

        /// <summary>
        /// Set the current sub task's name
        /// </summary>
        String Subtask { set; }

        /// <summary>
        /// Continue executing the task until it reaches a boundary longer than currently worked
        /// </summary>
        /// <param name="work">The work based upon the total work units specified when beginning the task</param>
        void Worked(int work);

        /// <summary>
        /// Continue executing the task until it reaches a boundary longer than currently worked.
        /// This is used when the work executed on is small, and where the amounts for floating values
        /// cannot be rounded off as fractional values, and prematurely reporting the task as done.
        /// </summary>
        /// <param name="work">The work based upon the total work units specified when beginning the task</param>
        void InternalWorked(double work);

        /// <summary>
        /// Returns true if the operation has been cancelled by the user 
        /// </summary>
        Boolean Canceled { get; }

        /// <summary>
        /// Call when the work is complete
        /// </summary>
        void Done();
    }
}
