#region Using directives


using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.workitem.build.handlers;
#endregion

namespace com.ibm.team.workitem.build.menucontributions
{
    /// <summary>
    /// This sets up event subscribers for associating work items
    /// from the results node
    /// </summary>
    class AssociateWorkItemEventSubscriber : MenuContributionExtension
    {
        /// <summary>
        /// The handlers are created here only for their subscriptions. Each construction of this
        /// contribution adds another pair of subscribers.
        /// </summary>
        public AssociateWorkItemEventSubscriber()
            : base(typeof(BuildResultWrapper))
        {
            // listen for the CreateAssociateWorkItemWithTextEvent from the build ui editors
            new CreateAssociateWorkItemWithTextHandler();

            // listen for the AssociateWorkItemClickEvent from the build ui editors
            new AsscoiateWorkItemHandler();
        }
    }

}
