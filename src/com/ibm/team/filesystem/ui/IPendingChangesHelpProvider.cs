namespace com.ibm.team.filesystem.ui
{
  /**
   * Provides links to online help for the Pending Changes band
   */
  public interface IPendingChangesHelpProvider
  {
    /**
     * Opens the online help for the Pending Changes band
     */
    void NavigateToHelp();
  }
}
