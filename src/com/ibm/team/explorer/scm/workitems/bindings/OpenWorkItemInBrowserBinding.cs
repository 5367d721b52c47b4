/*
 * Opens a work item in the web browser when the open-work-item command runs from a menu item. Two
 * command parameter shapes are accepted: a TreeView whose selected history tree item wraps a
 * history wrapper, or a work item display wrapper itself. Each path first validates the repository
 * connection, builds the view URL from the numeric id, and uses the item id instead for the
 * offline marker. The history path also restamps the wrapper and raises the history update event
 * after opening. Exceptions are traced at Error level.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.explorer.scm.workitems.util;
using com.ibm.team.filesystem.common;
using com.ibm.team.scm.ui.resources;


namespace com.ibm.team.explorer.scm.workitems.bindings
{
    /// <summary>
    /// Represents a command binding for the Open command against a Work Item
    /// </summary>
    public class OpenWorkItemInBrowserBinding : CommandBinding
    {
        // Id of a work item that is only known by its item id
        private const int OfflineWorkItemId = -99999;

        /// <summary>
        /// Default constructor, initializes the instance using static values.
        /// </summary>
        public OpenWorkItemInBrowserBinding()
            : base(com.ibm.team.workitem.ui.commands.WorkItemCommands.OpenWorkItem)
        {
            // The handler is attached per instance, so each binding object created routes the
            // command to its own handler.
            this.Executed += new ExecutedRoutedEventHandler(CmdExecuted_OpenWorkItem);
        }

        /// <summary>
        /// Executed event handler.  Opens the Work Item in the web browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CmdExecuted_OpenWorkItem(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
		// Senders other than MenuItem skip all work and fall through to marking the event handled.
		if (sender is MenuItem)
		{
                    MenuItem mi = sender as MenuItem;

		    if (mi == null) return;

		    object cp = mi.CommandParameter;
                    if (cp == null) return;

                    // Any other parameter type is ignored without a trace.
                    if (cp is TreeView)
                    {
                        TreeView tv = (TreeView)cp;
		    
                        com.ibm.team.workitem.ui.workitemhistory.data.WIHistoryTreeItem wihti = tv.SelectedItem as com.ibm.team.workitem.ui.workitemhistory.data.WIHistoryTreeItem;
                        if (wihti == null) return;

                        com.ibm.team.workitem.ui.wrappers.WorkItemHistoryWrapper wiw = wihti.Handle as com.ibm.team.workitem.ui.wrappers.WorkItemHistoryWrapper;
                        if (wiw == null) return;

                        // A null result means no usable connection, and the method returns early,
                        // which also leaves e.Handled unset.
                        ITeamRepository teamRepo = RepositoryConnectionUtils.ValidateRepositoryConnection(tv, wiw.RepositoryURL);
                        if (teamRepo == null) return;

		       // The current UTC time is stored as the text of DateTime.ToBinary's 64-bit value.
		       // It is set before the event below is raised, so listeners receive the new stamp.
		       wiw.TimeStamp = System.DateTime.UtcNow.ToBinary().ToString();

                        // The URL is first built from the numeric id. When the id equals the
                        // offline marker -99999, it is rebuilt from the item id, because that
                        // number does not identify a real work item.
                        com.ibm.team.workitem.common.web.location.ResourceLocation resourceLoc = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrl(wiw.Id.ToString(), teamRepo);
		        if (wiw.Id == OfflineWorkItemId)
		            resourceLoc = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrlFromItemID(wiw.ItemId,teamRepo);
                        com.ibm.team.workitem.ui.WorkItemClientUIEnvironment.CurrentWorkItemWebUIProvider.OpenWebURL(resourceLoc.WebURL);

                        // Raised only after the browser call returned without throwing, passing
                        // the restamped wrapper.
                        com.ibm.team.workitem.ui.events.WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(wiw, new EventArgs());
                    }
                    else if (cp is com.ibm.team.workitem.ui.wrappers.WorkItemDisplayWrapper)
                    {
                        com.ibm.team.workitem.ui.wrappers.WorkItemDisplayWrapper wiw = cp as com.ibm.team.workitem.ui.wrappers.WorkItemDisplayWrapper;
                        // No UI element is at hand in this shape, so the connection check gets a
                        // null DependencyObject.
                        ITeamRepository teamRepo = RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, wiw.RepositoryURL);
                        if (teamRepo == null) return;

                        com.ibm.team.workitem.common.web.location.ResourceLocation resourceLoc = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrl(wiw.WorkItemID.ToString(), teamRepo);
                        if (wiw.WorkItemID == OfflineWorkItemId)
                            resourceLoc = com.ibm.team.workitem.common.web.WorkItemWebUrl.GetViewWorkItemWebUrlFromItemID(wiw.WorkItemItemID, teamRepo);
                        // This path does not raise the history update event.
                        com.ibm.team.workitem.ui.WorkItemClientUIEnvironment.CurrentWorkItemWebUIProvider.OpenWebURL(resourceLoc.WebURL);
                       }
		}

            }
            catch (Exception ex)
            {
                // Any failure in the steps above ends here. Because the level is Error, RTCTrace
                // writes it regardless of switch settings; nothing is shown to the user.
                RTCTrace.Msg(TraceLevel.Error, "OpenWorkItemBinding : CmdExecuted_OpenWorkItem " + ex.Message);
            }
            // Reached only when the try block falls through or throws; the early returns above
            // skip it.
            e.Handled = true;
        }
    }






}
