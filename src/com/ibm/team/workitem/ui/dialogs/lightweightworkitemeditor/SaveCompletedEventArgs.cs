/*
 * Carries the operation report from a completed save to event handlers; the report is set at
 * construction and is read-only.
 */
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    public class SaveCompletedEventArgs
    {
        private readonly OperationReportDTO returnVal;

        public SaveCompletedEventArgs(OperationReportDTO returnVal)
        {
            this.returnVal = returnVal;
        }

        public OperationReportDTO ReturnVal
        {
            get { return returnVal; }
        }
    }
}
