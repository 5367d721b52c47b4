namespace com.ibm.team.foundation.ui.registry
{
  /// <summary>
  /// Named relevance values of a contributed menu item; a higher value places the item earlier
  /// in its group.
  /// </summary>
  public static class RelevanceLevel
  {
    /// <summary>
    /// The relevance of the most important commands of a group.
    /// </summary>
    public const int HIGH = 10;
  }
}
