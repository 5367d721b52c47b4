using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Helpers for the advice (the Team Advisor's entries) that failed operations report.
    /// </summary>
    public static class AdviseUtil
    {
        /// <summary>
        /// Clears the advice shown once an operation has run successfully: what an earlier failed
        /// run reported no longer applies. Listeners replace what they show with each
        /// notification, so an empty one leaves them showing nothing.
        /// </summary>
        public static void CleanupAdvice(AbstractOperation operation)
        {
            if (operation == null)
            {
                return;
            }
            CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(new OperationData[0]);
        }
    }
}
