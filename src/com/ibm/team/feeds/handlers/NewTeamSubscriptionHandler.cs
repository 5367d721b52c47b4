/*
 * Command handler that subscribes to the events of a project or team area. It shows a modal
 * process-area picker over the tree. It then asks the default FeedFactory to add a feed for the
 * chosen project area and another for the chosen team area, for whichever of the two is non-null.
 * Any failure is traced and reported through ExceptionHandler with the feed-creation error text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.feeds.handlers
{
    class NewTeamSubscriptionHandler
    {
        private TreeView parent;

        public NewTeamSubscriptionHandler(TreeView parent)
        {
            this.parent = parent;
        }

        public void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {
            ProcessAreaPickerDialog dialog = new ProcessAreaPickerDialog(parent);
            WPFUtil.ShowModalDialog(dialog);

            // The selections are read after the modal dialog returns; if neither area was chosen,
            // both stay null and no feed is created.
            ProjectAreaWorkingCopy projectArea = dialog.SelectedProjectArea;
            TeamAreaWorkingCopy teamArea = dialog.SelectedTeamArea;

            try
            {
                Channel feed;
                if (projectArea != null)
                {
                    // The channel returned through feed is not used further in this method.
                    FeedFactory.DefaultInstance().AddProjectAreaFeed(projectArea, out feed);
                }
                if (teamArea != null)
                {
                    FeedFactory.DefaultInstance().AddTeamAreaFeed(teamArea, out feed);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Error! Failed to create feed on Team Event Subscription: " + e);
                ExceptionHandler.Handle(FeedsResourceProvider.Feed_Error_Dialog_Title, 
                    FeedsResourceProvider.Feed_Creation_Error, e);
            }
        }

        public void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Always enabled, since the picker needs no prior selection in the tree.
            e.CanExecute = true;
        }
    }
}
