/*
 * Gets or closes the tabbed port editor for a given PortEditorInput.
 */
using com.ibm.team.filesystem.ui.portui;

namespace com.ibm.team.filesystem.ui
{
    public interface IPortEditorViewProvider
    {
        TabbedPortEditor GetPortEditorView(PortEditorInput input);
        void ClosePortEditor(PortEditorInput input);
    }
}
