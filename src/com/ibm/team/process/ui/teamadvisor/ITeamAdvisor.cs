namespace com.ibm.team.process.ui.teamadvisor
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// An interface that provides access to
  /// Team Advisor internals
  /// This provides an interface for macros to obtain internal objects
  /// </summary>
  [ComVisible(true)]
  [Guid("0EF5C458-66CA-411B-B002-73C0A69B2614")]
  public interface ITeamAdvisor
  {
    /// <summary>
    /// Gets the ToolWindow object for the Team Advisor
    /// </summary>
    /// <returns>the ToolWindow object.</returns>
    TeamAdvisorToolWindow GetToolWindow();
  }
}
