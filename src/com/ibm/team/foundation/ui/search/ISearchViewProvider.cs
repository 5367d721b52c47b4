namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Gives the search view the results of a search are shown in.
    /// </summary>
    public interface ISearchViewProvider
    {
        SearchView GetSearchView();
    }
}
