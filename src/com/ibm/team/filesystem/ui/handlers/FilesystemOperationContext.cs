/*
 * Operation context that stores the pending-changes control it was created for, so subclasses can
 * reach that control through ParentControl.
 */
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;


namespace com.ibm.team.filesystem.ui.handlers
{
    public class FilesystemOperationContext : OperationContext
    {
        protected AbstractPendingChangesControl ParentControl { get; set; }
        public FilesystemOperationContext(AbstractPendingChangesControl parentControl) : base()
        {
            this.ParentControl = parentControl;
        }
        
    }
}
