/*
 * Supplies the pending changes control and shows its tool window.
 */
namespace com.ibm.team.filesystem.ui
{
    public interface IPendingChangesViewProvider
    {
        AbstractPendingChangesControl GetPendingChangesView();
        void ShowPendingChangesToolWindow();
    }
}
