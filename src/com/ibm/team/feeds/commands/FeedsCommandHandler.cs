/*
 * Factory methods that pair each feeds RoutedUICommand with a new handler object built for the
 * given tree view. Each returns a CommandBinding whose Executed and CanExecute delegates point at
 * that handler's CmdExecuted and CmdCanExecute. Every call creates a new handler, so bindings
 * share no handler state. A binding does nothing until the caller adds it to an element's
 * CommandBindings.
 */
using System.Windows.Controls;
using com.ibm.team.feeds.handlers;
using System.Windows.Input;

namespace com.ibm.team.feeds.commands
{
    class FeedsCommandHandler
    {
        public static CommandBinding CreateNewTeamSubscriptionCommandBinding(TreeView selectedTreeView)
        {
            NewTeamSubscriptionHandler tSubsHandler = new NewTeamSubscriptionHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.NewTeamEventSubscription, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);
        }

        public static CommandBinding CreateRefreshCommandBinding(TreeView selectedTreeView)
        {
            RefreshFeedsFolderHandler tSubsHandler = new RefreshFeedsFolderHandler(selectedTreeView);
            // Binds RefreshFeedsFolder, which is a different command object from RefreshFeed even
            // though both carry the same title and name.
            return new CommandBinding(FeedsCommands.RefreshFeedsFolder, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }

        public static CommandBinding OpenFeedCommandBinding(object sender, TreeView selectedTreeView)
        {
            // The sender is fixed when the binding is created; it is not the sender of the later
            // routed event.
            OpenFeedCommandHandler tSubsHandler = new OpenFeedCommandHandler(sender, selectedTreeView);
            return new CommandBinding(FeedsCommands.OpenFeed, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }

        public static CommandBinding MarkFeedReadCommandBinding(TreeView selectedTreeView)
        {
            MarkFeedReadCommandHandler tSubsHandler = new MarkFeedReadCommandHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.MarkFeedRead, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }

        public static CommandBinding DeleteFeedCommandBinding(TreeView selectedTreeView)
        {
            DeleteFeedCommandHandler tSubsHandler = new DeleteFeedCommandHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.DeleteFeed, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }

        public static CommandBinding RefreshFeedCommandBinding(TreeView selectedTreeView)
        {
            RefreshFeedItemHandler tSubsHandler = new RefreshFeedItemHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.RefreshFeed, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }

        public static CommandBinding OpenFeedPropertiesCommandBinding(TreeView selectedTreeView)
        {
            OpenFeedPropertiesHandler tSubsHandler = new OpenFeedPropertiesHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.OpenFeedProperties, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }

        public static CommandBinding NewFeedSubscription(TreeView selectedTreeView)
        {
            // The handler only needs the tree view to be non-null so it can build its dialog; the
            // current selection is not used.
            AddFeedSubscriptionHandler tSubsHandler = new AddFeedSubscriptionHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.AddNewFeedSubscription, tSubsHandler.CmdExecuted, tSubsHandler.CmdCanExecute);  
        }        
    }
}
