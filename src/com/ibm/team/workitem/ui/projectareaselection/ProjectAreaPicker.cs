using System.Collections.Generic;

using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.projectareaselection
{
  /// <summary>
  /// Both lookups ask the process client for all connections including logged out ones and apply
  /// the login filter locally in RemoveDuplicates.
  /// </summary>
  public class ProjectAreaPicker
  {
    /// <summary>
    /// The list of project areas that are connected.  
    /// 
    /// DUPLICATE project areas that come from MULTIPLE repository connections are removed.
    /// 
    /// Unless includeLoggedOut is set, the provided list EXCLUDES any repository connections that are LOGGED OUT.
    /// 
    /// If there are NO project areas connected it will provided an empty list.
    /// </summary>
    /// <param name="includeLoggedOut">Include logged out repositories</param>
    public static List<ProjectAreaWorkingCopy> GetAllConnectedProjectAreas(bool includeLoggedOut)
    {
      IProcessClient proxy = ProcessClient.GetInstance();
      List<ProjectAreaWorkingCopy> result = proxy.GetConnectedProjectAreas(true);
      return RemoveDuplicates(result, includeLoggedOut);
    }

    /// <summary>
    /// The list of project areas that are connected to the given repository.  
    /// 
    /// DUPLICATE project areas that come from MULTIPLE repository connections are removed.
    /// 
    /// Unless includeLoggedOut is set, the provided list EXCLUDES any repository connections that are LOGGED OUT.
    /// 
    /// If there are NO project areas connected it will provided an empty list.
    /// </summary>
    /// <param name="restrictingRepository">can be <code>null</code> to list all connections</param>
    /// <param name="includeLoggedOut">Include logged out repositories</param>
    public static List<ProjectAreaWorkingCopy> GetAllConnectedProjectAreas(ITeamRepository restrictingRepository, bool includeLoggedOut)
    {
      // A null repository means no restriction, so all connections are listed.
      if (restrictingRepository == null)
      {
        return GetAllConnectedProjectAreas(includeLoggedOut);
      }
      IProcessClient proxy = ProcessClient.GetInstance();
      List<ProjectAreaWorkingCopy> result = proxy.GetConnectedProjectAreas(restrictingRepository, true);
      return RemoveDuplicates(result, includeLoggedOut);
    }


    private static List<ProjectAreaWorkingCopy> RemoveDuplicates(List<ProjectAreaWorkingCopy> allProjectAreas, bool includeLoggedOut)
    {
      List<ProjectAreaWorkingCopy> filteredAndUniqueProjectAreas = new List<ProjectAreaWorkingCopy>();
      foreach (ProjectAreaWorkingCopy filteredAndUnique in allProjectAreas)
      {
        bool isDuplicate = false;
        // Logged out areas are skipped before the duplicate check, so when a project area is
        // reachable through both a logged out and a logged in connection, the logged in copy is
        // kept.
        if (includeLoggedOut || filteredAndUnique.Parent.State == TeamRepositoryState.LOGGED_IN)
        {
          // The first kept entry of each equal group wins, so the order from the process client
          // decides which connection's copy survives; for example, entries A1, B, A2 with A1 equal
          // to A2 give A1, B.
          if (filteredAndUniqueProjectAreas.Count > 0)
          {
            ProjectAreaComparer comparer = new ProjectAreaComparer();
            // Comparison is linear against every kept entry, so the filtering grows quadratically
            // with the number of areas.
            foreach (ProjectAreaWorkingCopy existing in filteredAndUniqueProjectAreas)
            {
              if (comparer.Equals(existing, filteredAndUnique))
              {
                isDuplicate = true;
                break;
              }
            }

            // Add if it IS NOT a duplicate
            if (!isDuplicate)
            {
              filteredAndUniqueProjectAreas.Add(filteredAndUnique);
            }
          }
          else
          {
            // Add because it's the first one
            filteredAndUniqueProjectAreas.Add(filteredAndUnique);
          }
        }
      }
      
      return filteredAndUniqueProjectAreas;
    }

  }
}
