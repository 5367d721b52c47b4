using com.ibm.team.scm.workitem.commands;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.menucontributions;
using System.Resources;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.scm.workitem
{
    /// <summary>
    /// Registers the work item menu contributions and the change set work item event handler once
    /// per process.
    /// </summary>
    public class ScmWorkItemsContributionsInitializer
    {
        private static ScmWorkItemsContributionsInitializer instance;
        private static object lockInstance = new object();

        /**
         * Returns the default ScmWorkItemsContributionsInitializer instance.
         * 
         * @return  the default ScmWorkItemsContributionsInitializer instance.
         */
        public static ScmWorkItemsContributionsInitializer DefaultInstance
        {
            get
            {
                // The lock makes sure that when several threads ask at once, the registration runs
                // only once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ScmWorkItemsContributionsInitializer();
                        // Initialize runs while the lock is still held, so a second caller cannot
                        // get the instance before the menus are registered.
                        instance.Initialize();
                    }
                }
                return instance;
            }
        }


        private void Initialize()
        {
            // Add SimpleChangeSetWorkItemMenuContribution for ChangeSetWrapper type
            //      -- To create "Associate Work Item'" > Contextual menu in Changeset Editor
            //      -- To create "Remove Work Item'" > Contextual menu in Changeset Editor
            //      -- To create "Open Work Item'" > Contextual menu in Changeset Editor

            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(ChangeSetWrapper), new SimpleChangeSetWorkItemMenuContribution());

            // Add SimpleCheckInAndAssociateUnresolvedNodeMenuContribution for PcUnresolvedNodeWrapper type
            //      -- To create "Check in And Associate Work Item' > Contextual menu in Pending Changes explorer
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(PcUnresolvedNodeWrapper), new SimpleCheckInAndAssociateUnresolvedNodeMenuContribution());
           
            // Add SimpleDeliverAndResolveWorkItemMenuContribution for ChangeSetWrapper type
            //      -- To create "Deliver and Resolve Work Items" > Contextual menu in Pending Changes explorer
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(ChangeSetWrapper), new SimpleDeliverAndResolveWorkItemMenuContribution());

            // Add SimplePcWorkItemMenuContribution for PcWorkItemWrapper type
            //      -- To create "Open Work Item'" > Contextual menu in Pending changes page
            //      -- To create "Remove Work Item'" > Contextual menu in Pending changes page
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(PcWorkItemWrapper), new SimplePcWorkItemMenuContribution());

            // Add SimpleSubmitChangeSetForReviewMenuContribution for ChangeSetWrapper type
            //      -- To create "Submit For Review" > Contextual menu in Changeset Editor, ComponentLayout Editor
            MenuContributionRegistry.INSTANCE.AddContextMenuContribution(typeof(ChangeSetWrapper), new SimpleSubmitChangeSetForReviewMenuContribution());



            // To create event handler for ChangeSetWorkItem events
            new ChangeSetWorkItemEventHandler();
        }
    }
}
