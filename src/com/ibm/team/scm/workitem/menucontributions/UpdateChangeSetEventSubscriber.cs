/*
 * Registers a menu contribution for work item wrappers that creates no menu items here; its
 * constructor only instantiates UpdateWorkItemChangeSet and keeps no reference to it.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.menucontributions
{
    class UpdateChangeSetEventSubscriber : MenuContributionExtension
    {
        public UpdateChangeSetEventSubscriber()
            : base(typeof(WorkItemWrapper))
        {
            new UpdateWorkItemChangeSet();
        }
    }
}
