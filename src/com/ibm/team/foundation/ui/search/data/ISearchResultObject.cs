using com.ibm.team.repository.dtos;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// One entry of a search result: the item found and the repository it comes from.
    /// </summary>
    public interface ISearchResultObject
    {
        Value DTO { get; }

        string RepositoryURL { get; }

        /// <summary>
        /// The kind of item, such as "Snapshot".
        /// </summary>
        string ObjectType { get; }
    }
}
