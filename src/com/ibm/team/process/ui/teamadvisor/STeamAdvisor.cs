namespace com.ibm.team.process.ui.teamadvisor
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// Identifies the service that implements ITeamAdvisor.
  /// </summary>
  [ComVisible(true)]
  public interface STeamAdvisor
  {
  }
}
