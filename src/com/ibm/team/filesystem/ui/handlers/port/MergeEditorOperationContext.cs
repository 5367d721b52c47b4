/*
 * Carries a port editor input, and the TabbedPortEditor taken from it, as an operation context.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.filesystem.ui.portui;

    internal class MergeEditorOperationContext : OperationContext
    {
        public PortEditorInput EditorInput { get; private set; }

        public TabbedPortEditor PortEditor { get; private set; }


        public MergeEditorOperationContext(PortEditorInput editorInput)
        {
            EditorInput = editorInput;
            // A null input leaves both properties null instead of throwing.
            PortEditor = editorInput != null? editorInput.PortEditor : null;
        }
    }
}
