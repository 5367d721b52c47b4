#region Using directives
using System;
using com.ibm.team.build.events;
using com.ibm.team.workitem.build.commands;

#endregion

namespace com.ibm.team.workitem.build.handlers
{
    /// <summary>
    /// Handler to listen for an event via the mediator to associate a work item with a text summary and description
    /// Need to listen for the event, then call the WorkItemBuildCommandHandler.Run_CreateAssociateWorkItem
    /// </summary>
    class CreateAssociateWorkItemWithTextHandler
    {
        /// <summary>
        /// Subscribes when the object is created. Nothing unsubscribes, so the mediator keeps the
        /// instance alive.
        /// </summary>
        public CreateAssociateWorkItemWithTextHandler()
        {
            BuildsEventMediator.DefaultInstance.CreateAssociateWorkItemWithTextEvent += new EventHandler<CreateAssociateWorkItemWithTextEventArgs>(CreateAssociateWorkItemWithTextEventHandler);
        }

        /// <summary>
        /// Hands the event's build and text to Run_CreateAssociateWorkItem, which first prompts for
        /// a project area.
        /// </summary>
        private void CreateAssociateWorkItemWithTextEventHandler(object sender, CreateAssociateWorkItemWithTextEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // call into the static action to create a work item and then associate it (this will prompt for project area)
            WorkItemBuildCommandHandler.Run_CreateAssociateWorkItem(e.Wrapper, e.ProblemSummary, e.ProblemDescription);
        }
    }
    
    /// <summary>
    /// Handler to listen for an event via the mediator to associate a work item
    /// Need to listen for the event, then call the WorkItemBuildCommandHandler.Run_AssociateWorkItem
    /// </summary>
    class AsscoiateWorkItemHandler
    {
        /// <summary>
        /// Subscribes when the object is created; the mediator keeps the instance alive through its
        /// handler.
        /// </summary>
        public AsscoiateWorkItemHandler()
        {
            BuildsEventMediator.DefaultInstance.AssociateWorkItemClickEvent += new EventHandler<BuildResultEditorClickEventArgs>(AssociateWorkItemClicked);
        }

        private void AssociateWorkItemClicked(object sender, EventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // If the event arguments are not BuildResultEditorClickEventArgs, result is null and
            // the next line throws.
            BuildResultEditorClickEventArgs result = e as BuildResultEditorClickEventArgs;

            // call into the static action to associate work items
            WorkItemBuildCommandHandler.Run_AssociateWorkItem(result.Wrapper);
        }
    }
}
