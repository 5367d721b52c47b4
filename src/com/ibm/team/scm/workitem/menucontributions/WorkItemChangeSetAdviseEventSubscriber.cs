/*
 * Registers a menu contribution for work item wrappers whose constructor instantiates a
 * WorkItemChangeSetAdviseHandler and a WorkItemAdviseHandler, keeping neither; no menu items are
 * created here.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.menucontributions
{
    class WorkItemChangeSetAdviseEventSubscriber : MenuContributionExtension
    {
        public WorkItemChangeSetAdviseEventSubscriber()
            : base(typeof(WorkItemWrapper))
        {
            new WorkItemChangeSetAdviseHandler();

            new WorkItemAdviseHandler();
        }
    }
}
