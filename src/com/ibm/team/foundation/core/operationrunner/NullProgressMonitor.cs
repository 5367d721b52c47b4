using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A progress monitor that reports nothing and is never cancelled. It stands in where a
    /// caller has no monitor to give.
    /// </summary>
    public class NullProgressMonitor : IProgressMonitor
    {
        public void BeginWork(String taskName, int work)
        {
        }

        public String Subtask
        {
            set { }
        }

        public void Worked(int work)
        {
        }

        public void InternalWorked(double work)
        {
        }

        public Boolean Canceled
        {
            get { return false; }
        }

        public void Done()
        {
        }
    }
}
