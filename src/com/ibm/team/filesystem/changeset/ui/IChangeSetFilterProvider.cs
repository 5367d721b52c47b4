namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Model elements that want to participate in the UI filering mechanisum should implement this interface
    /// </summary>
    public interface IChangeSetFilterProvider
    {
        /// <summary>
        /// Apply a filter to objects that implement the IChangeSetFilterProvider interface 
        /// </summary>
        /// <param name="filterText">Filter text</param>
        void ApplyFilter(string filterText);

        /// <summary>
        /// Unapply the filter on objects that implement the IChangeSetFilterProvider interface 
        /// </summary>
        void UnApplyFilter();
    }
}
