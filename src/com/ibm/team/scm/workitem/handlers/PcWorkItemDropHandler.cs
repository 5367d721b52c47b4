/*
 * Handles drags of work items onto pending changes rows that come from the SCM change set view. On
 * drag enter, a row turns off AllowDrop when the work item's repository URL differs from the row's
 * change set repository. Drag leave turns it back on. On drop, a work item not yet linked to that
 * change set is checked against a live repository connection and a project area. A history wrapper
 * is then built and sent through the work item event mediator's add-to-history event. Errors
 * during enter and drop are traced as warnings rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.events;

namespace com.ibm.team.scm.workitem.handlers
{
    class PcWorkItemDropHandler
    {
        /// <summary>
        /// Only these three events are subscribed; the other two handler methods in this class are
        /// not attached here.
        /// </summary>
        public PcWorkItemDropHandler()
        {
            DragDropServiceUtil.DefaultInstance.RTCDropEvent += new EventHandler<RTCDragEventArgs>(DefaultInstance_DropOnPC);
            DragDropServiceUtil.DefaultInstance.RTCDragEnterEvent += new EventHandler<RTCDragEventArgs>(DefaultInstance_DragEnterOnPC);
            DragDropServiceUtil.DefaultInstance.RTCDragLeaveEvent += new EventHandler<RTCDragEventArgs>(DefaultInstance_DragLeaveOnPC);
        }

        private void DefaultInstance_QueryContinueDragOnPC(object sender, System.Windows.QueryContinueDragEventArgs e)
        {
            if (System.Windows.DragDropKeyStates.None.Equals(e.KeyStates))
            {
                //DoNothing;
            }
        }

        private void DefaultInstance_GiveFeedbackDragOnPC(object sender, System.Windows.GiveFeedbackEventArgs e)
        {
            if (DragDropEffects.None.Equals(e.Effects))
            {
                //DoNothing;
            }
        }

        /// <summary>
        /// Restores AllowDrop on the row Grid that DragEnter may have turned off. Without this, a
        /// row rejected for one repository would also refuse later drags from a matching one.
        /// </summary>
        void DefaultInstance_DragLeaveOnPC(object sender, RTCDragEventArgs e)
        {
            Grid clientDock = sender as Grid;

            DragObjectSourceView dragSourceSourceView = e.DragSourceSourceView;
            if (clientDock != null && DragObjectSourceView.ScmChangeSetView.Equals(dragSourceSourceView))
            {
                clientDock.AllowDrop = true;
            }
        }
        

        /// <summary>
        /// Only a Grid sender with a drag from the change set view is examined; every other drag
        /// leaves AllowDrop unchanged.
        /// </summary>
        void DefaultInstance_DragEnterOnPC(object sender, RTCDragEventArgs e)
        {
            DragObjectSourceView dragSourceSourceView = e.DragSourceSourceView;
            Grid dropGrid = sender as Grid;
            if (dropGrid == null)
            {
                return;
            }

            if (DragObjectSourceView.ScmChangeSetView.Equals(dragSourceSourceView))
            {
                
              
                // Data under any format other than "RTCDragDataFormat", or data that is not a
                // WorkItemDragObject, ends the check with the drop still allowed.
                WorkItemDragObject dragObject = e.DragEventArgs.Data.GetData("RTCDragDataFormat") as WorkItemDragObject;
                if (dragObject == null)
                {
                    return;

                }
                try
                {
                    String repositoryURL = dragObject.RepositoryURL;
                    PCTreeItem item = dropGrid.DataContext as PCTreeItem;
                    ChangeSetWrapper changeSetWrapper = item.Wrapper as ChangeSetWrapper;
                    if(changeSetWrapper != null)
                    {

                        String csWorkspace = changeSetWrapper.RepositoryURL;
                        if(repositoryURL != null && csWorkspace != null)
                        {
                         
                            // A mismatch is rejected only when both URLs are non-null. A null on
                            // either side leaves the row droppable, and DropOnPC then does nothing
                            // for it.
                            if (!repositoryURL.Equals(csWorkspace))
                            {
                                /* Might be dealt with on drop, but I wanted 
                                 * this to appear to clients as invalid as well
                                 */
                                dropGrid.AllowDrop = false;
                                return;
                            }
                        }


                    }
                }catch(Exception ex)
                {
                    // The warning appears only if a trace switch is at Warning or above, per
                    // RTCTrace.Msg.
                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :PcWorkItemDropHandler DefaultInstance_DragEnterOnPC" + ex.Message);
                }

               
                return;

            }


        }
        /// <summary>
        /// Repeats the source, data and Grid checks from DragEnter, because a drop can reach this
        /// handler whatever AllowDrop state the enter step left.
        /// </summary>
        void DefaultInstance_DropOnPC(object sender, RTCDragEventArgs e)
        {
            DragObjectSourceView dragSourceSourceView = e.DragSourceSourceView;


            if (DragObjectSourceView.ScmChangeSetView.Equals(dragSourceSourceView))
            {

                Object obj = e.DragEventArgs.Data.GetData("RTCDragDataFormat");
                WorkItemDragObject dragObject = obj as WorkItemDragObject;
                if (dragObject == null)
                {
                    return;

                }
                String workitemID = dragObject.ItemId;

                String repositoryURL = dragObject.RepositoryURL;
                String projectAreaItemId = dragObject.ProjectAreaItemId;

                Grid dropGrid = sender as Grid;
                if (dropGrid == null)
                {
                    return;
                }


                PCTreeItem item = dropGrid.DataContext as PCTreeItem;
                // A DataContext that is not a PCTreeItem gives no change set, so nothing is
                // added.
                ChangeSetWrapper changeSetWrapper = item == null ? null : (Object)item.Wrapper as ChangeSetWrapper;
                if (changeSetWrapper != null)
                {

                    String csWorkspace = changeSetWrapper.RepositoryURL;
                    String workspaceItemId = changeSetWrapper.WorkspaceId;
                    String changeSetItemId = changeSetWrapper.ChangeSetId;
                    if (repositoryURL != null && csWorkspace != null)
                    {
                     
                        // Proceeds only when the work item and the change set share a repository
                        // URL, compared case-sensitively by string Equals.
                        if (repositoryURL.Equals(csWorkspace))
                        {
                            List<WorkItemDataInChangeset> checkworkitems = changeSetWrapper.WorkItems;
                            // A work item whose WorkItemItemId is already in the change set's
                            // WorkItems list is skipped, so dropping it again has no effect.
                            if (!checkworkitems.Exists(x => x.WorkItemItemId == workitemID))
                            {
                                try
                                {
                                    // The connection is validated with the drop Grid as the UI
                                    // context. Nothing is raised unless the result is CONNECTED
                                    // and the drag carried a non-empty project area ID.
                                    ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(dropGrid, repositoryURL);
                                    if (repository != null && repository.State == TeamRepositoryState.CONNECTED && !String.IsNullOrEmpty(projectAreaItemId))
                                    {

                                        // The wrapper is built from the drag object's fields and
                                        // the validated repository. This handler only raises the
                                        // add-to-history event and makes no direct link to the
                                        // change set.
                                        WorkItemHistoryWrapper workitem = new WorkItemHistoryWrapper(repositoryURL, workitemID, dragObject.Description, dragObject.Id, repository);

                                        workitem.ProjectAreaItemId = projectAreaItemId;
                                        WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(workitem, new System.EventArgs());

                                    }



                                }
                                catch (Exception ex)
                                {
                                    // Exceptions from connection validation or event handlers are
                                    // caught here, so a failed drop leaves only a trace warning.
                                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :PcWorkItemDropHandler DefaultInstance_DropOnPC" + ex.Message);
                                }
                            }
                        }
                    }


                }
            }
               
        }
    }
}
