/*
 * Subscribes the user to a team area's event feed from the tree's context menu.
 * SubscribeToTeamAreaCommandBinding records the view and returns a binding that ties
 * SubscribeToTeamEvent to two static handlers. CmdCanExecute enables the command only when its
 * parameter is a TeamAreaWrapper. CmdExecuted looks up the area's repository and asks the feed
 * factory to add the feed, reporting failures against the recorded view.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui.teamartifacts.resources;
using Trace = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.process.ui.teamartifacts.handlers
{
        /// <summary>
        /// Handler for subscribing to Team Area events
        /// .e.g. My Team Areas -> Team Area -> Subscribe to Team Area Events
        /// </summary>
        class SubscribeToTeamAreaCommandHandler
        {
                /// <summary>
                /// Every binding this class creates shares this field, and each call to
                /// SubscribeToTeamAreaCommandBinding replaces it, so error dialogs use the view
                /// from the latest call.
                /// </summary>
                private static DependencyObject parent;


                public static CommandBinding SubscribeToTeamAreaCommandBinding(DependencyObject parentView)
                {
                        parent = parentView;
                        return new CommandBinding(TeamArtifactCommands.SubscribeToTeamEvent, CmdExecuted, CmdCanExecute);
                }

                private static void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
                {
                        // The wrapper comes from the command parameter, not from the tree
                        // selection, and a parameter of any other type makes the command do
                        // nothing.
                        TeamAreaWrapper area = e.Parameter as TeamAreaWrapper;
                        if (area != null)
                        {
                                var repository = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(area.RepositoryURL);
                                
                                try
                                {
                                        // Any exception from the feed factory is caught below,
                                        // traced as a warning and shown to the user, so it never
                                        // leaves the handler.
                                        com.ibm.team.feeds.FeedFactory.DefaultInstance().AddTeamAreaFeed(repository, area.ParentProjectId, area.ItemId, area.Name);          
                                        
                                }
                                catch (Exception exception)
                                {
                                        Trace.Msg(TraceLevel.Warning, "Exception occurred while subscribing to Team Area events: " + exception);
                                        // print exception details
                                        com.ibm.team.foundation.ui.ExceptionHandler.Handle(parent, TeamArtifactsResources.Error_Event_Subscription_Failed, TeamArtifactsResources.Message_Failed_Team_Area_Subscription, exception);
                                }
                            
                        }
                }
            
           

                private static void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
                {
                        e.CanExecute = (e.Parameter as TeamAreaWrapper) != null;
                }
        }
}
