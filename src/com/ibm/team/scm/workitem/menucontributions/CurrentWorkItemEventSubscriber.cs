/*
 * Uses WorkItemWrapper as its base type but builds no menu items itself. Its constructor only
 * creates a CurrentWorkItemChangedHandler and keeps no reference to it.
 */
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;


namespace com.ibm.team.scm.workitem.menucontributions
{
    class CurrentWorkItemEventSubscriber: MenuContributionExtension
    {

        public CurrentWorkItemEventSubscriber() :
            base(typeof(WorkItemWrapper))
        {
            new CurrentWorkItemChangedHandler();
        }
    }
}
