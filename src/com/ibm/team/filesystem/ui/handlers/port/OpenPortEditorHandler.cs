/*
 * Opens the port editor for a given input from a pending changes control. The constructor keeps
 * the input and control. GetContributedMenuItem builds an Open-group entry with the port icon,
 * bound to this handler's command binding. PerformExecute asks the environment's view provider for
 * a TabbedPortEditor and hands it both the input and the control.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System.Windows;
    using System.Windows.Input;

    using com.ibm.team.filesystem.ui.resources;

    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.foundation.ui.registry;

    using com.ibm.team.filesystem.ui.portui;

    /// <summary>
    /// Handles opening the port editor
    /// </summary>
    public class OpenPortEditorHandler : CommandHandler
    {
        public PortEditorInput Input { get; private set; }        
        public AbstractPendingChangesControl PcControl { get; private set; }


        public OpenPortEditorHandler(AbstractPendingChangesControl pcControl, RoutedUICommand command, PortEditorInput portEditorInput):
            base(pcControl, command)
        {
            this.Input = portEditorInput;
            this.PcControl = pcControl;
        }
        
        /// <summary>
        /// Built from scratch rather than from a base entry. The header cast assumes Command is the
        /// RoutedUICommand passed to the constructor.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem()
            {
                Command = Command,
                Header = ((RoutedUICommand)Command).Text,
                CommandBindings =
                {
                    base.Binding
                },
                Icon = FilesystemImageCollection.GetImage("images\\port_obj.gif"),
                MenuGroup = MenuGroup.Open,
                Relevance = 6
            };
        }

        public override string ActionTitle
        {
            get {
                return FilesystemUILibraryResources.PortAction_OpenGapEditor;
            }
        }

        protected override string ErrorMessage
        {
            get {
                return FilesystemUILibraryResources.PortErrorMessage_UnableToOpenEditor;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Open the port editor view and hand it the input
            IPortEditorViewProvider provider = FilesystemClientUIEnvironment.PortEditorViewProvider;
            // With no provider, or no editor returned, nothing happens and no error is raised
            // here.
            if (provider != null)
            {
                TabbedPortEditor editor = provider.GetPortEditorView(Input);
                if (editor != null)
                {
                    editor.SetInput(Input, PcControl);
                }
            }
        }
    }
}
