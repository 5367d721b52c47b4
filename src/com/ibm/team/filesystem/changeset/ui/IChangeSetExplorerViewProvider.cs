namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Interface for Model elements which provide access to the ChangeSetExplorerView
    /// </summary>
    public interface IChangeSetExplorerViewProvider
    {
        /// <summary>
        /// Retrieve the ChangeSetExplorerView
        /// </summary>
        /// <returns>ChangeSetExplorerView associted with this object</returns>
        ChangeSetExplorerView GetChangeSetExplorerView();
    }
}
