namespace com.ibm.team.scm.ui 
{
  /// <summary>
  /// This interface provides access to the all JazzSCM search providers.
  /// </summary>
  public interface IJazzScmSearchProvider 
      : com.ibm.team.foundation.ui.search.ISearchViewProvider
  {
    /// <summary>
    /// Checks whether JazzScm is active or not.
    /// </summary>
    /// <returns> Returns state of Jazz Scm - True/False </returns>
    bool IsJazzScmActive();
  }
}
