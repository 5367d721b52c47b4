using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common.events;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.teamdashboard
{
  /// <summary>
  /// This class is responsible for maintaining the project area selection preference for the
  /// user to access the resources that are common to all the sections
  /// </summary>
  public class TeamDashboardProjectAreaPreference
  {
    private const String REPOSITORY = "repository";
    private const String PROJECT_AREA_UUID = "projectAreaUUID";
    private const string VALUE_DEFAULT = "default";
    private const string DEFAULT_PROJECT_AREA = "defaultProjectArea";

    // The singleton instance of the manager
    public static TeamDashboardProjectAreaPreference Instance = new TeamDashboardProjectAreaPreference();

    // List of unique ProjectArea(s) selected by the user (OPTIONAL)
    // By user selection is implied that it will be CONFIGURED
    private List<ProjectAreaWorkingCopy> SelectedProjectAreas { get; set; }

    // Preference Status flag
    public bool IsCommonSelectionConfigured { get; private set; }

    /// <summary>
    /// Flag for old preferences.
    /// </summary>
    private bool hasOldPreference = false;

    /// <summary>
    /// Old-style preference, if found.
    /// </summary>
    private UserPreference oldProjectAreapreference = null;

    /// <summary>
    /// Ctor
    /// </summary>
    private TeamDashboardProjectAreaPreference()
    {
      // By default the Common Selection will be NOT Configured.
      // The user will have to go perform the minor(ONE TIME) operation of selecting the ProjectAreas
      // This will load all the project areas which will populate the  menu in the Toolbox
      IsCommonSelectionConfigured = false;

      // Hooking into ProjectAreaLogin and LogOut events
      ProcessEventMediator.DefaultInstance.ProjectAreasLoggedIn += OnProjectAreasChanged;
      // One handler serves both login and logout. The singleton never unsubscribes, so it lives as
      // long as the event source.
      ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += OnProjectAreasChanged;
    }

    /// <summary>
    /// Raise the Team Dashboard specific project area event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnProjectAreasChanged(object sender, ProjectAreaOperationEventArgs e)
    {
      // The original sender is forwarded, but the mediator raises the event with itself as sender.
      TeamDashboardEventMediator.Instance.OnTeamDashBoardProjectAreasChanged(sender, new EventArgs());
    }

    /// <summary>
    /// Get the Commonly selected Project Areas as ProjectAreaWorkingCopy Objects
    /// </summary>
    /// <returns></returns>
    public List<ProjectAreaWorkingCopy> GetSelectedProjectAreas()
    {
      return this.SelectedProjectAreas;
    }

    /// <summary>
    /// Get the project areas that are logged into
    /// </summary>
    /// <returns></returns>
    public List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas()
    {
      // The initial capacity of 2 is only a sizing hint; any number of repositories is accepted.
      List<ITeamRepository> connectedRepositories = new List<ITeamRepository>(2);
      connectedRepositories.AddRange(TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories());
        List<ProjectAreaWorkingCopy> projectAreas = new List<ProjectAreaWorkingCopy>();

      foreach(ITeamRepository repo in connectedRepositories) {
          projectAreas.AddRange(ProcessClient.DefaultInstance.GetConnectedProjectAreas(repo, true));
        }

      return projectAreas;  
    }

    /// <summary>
    /// This method gets called when the user made a SelectionChanged
    /// Then fire off a central event to update all the respective sections to 
    /// refetch the query.
    /// </summary>
    /// <param name="inputValue"></param>
    public void ChangeProjectAreaSelection(List<ProjectAreaWorkingCopy> inputValue)
    {
      // The flag is set before raising the event, so handlers already see the selection as
      // configured.
      IsCommonSelectionConfigured = true;
      SelectedProjectAreas = inputValue;
      TeamDashboardEventMediator.Instance.OnUnConfiguredSectionProjectAreasChange(this, new TeamDashboardProjectAreaSelectionChangedEventArgs(inputValue));
    }

    /// <summary>
    /// Get, from the Preference Manager, the last-used default project area.
    /// </summary>
    public Boolean GetOldDefaultProjectAreaFromPreference()
    {
      TeamDashboardPersistenceManager prefs = TeamDashboardPersistenceManager.Instance;
      // The old-style preference is stored as type "defaultProjectArea" with id "default".
      UserPreference n = prefs.GetPreferenceFromTypeAndId(DEFAULT_PROJECT_AREA, VALUE_DEFAULT);

      if (n != null)
      {
        string projectAreaUUID = n.Get(TeamDashboardProjectAreaPreference.PROJECT_AREA_UUID);
        string repository = n.Get(TeamDashboardProjectAreaPreference.REPOSITORY);

        // Both the UUID and the repository must be non-empty; otherwise the preference is left
        // untouched and no state is kept.
        if (!string.IsNullOrEmpty(projectAreaUUID) && !string.IsNullOrEmpty(repository))
        {
          this.hasOldPreference = true;
          // The node is kept in memory before it is deleted from the file, so
          // GetprojectAreasInfoFromDefaultPreferencecs can still read it.
          this.oldProjectAreapreference = n;

          // Clear this preference; we won't need it after this, though 
          // someone may need this code again in the future
          prefs.DeletePreference(n);
        }
      }
      
      // The return value is always false. Whether an old preference was found is read from
      // HasOldPreference.
      return false;
    }

    /// <summary>
    /// Using the Preferences based construction, get the ProjectAreaWorkingCopy object from
    /// all the Project Areas
    /// </summary>
    /// <returns></returns>
    public ProjectAreaWorkingCopy GetprojectAreasInfoFromDefaultPreferencecs()
    { 
      List<ProjectAreaWorkingCopy> loggedInPAs = ProcessClient.DefaultInstance.GetLoggedInProjectAreas(true);
      // Requires at least one logged-in project area; otherwise the result is null.
      if (loggedInPAs.Count >= 1)
      {
        if (this.oldProjectAreapreference != null)
        {
          string projectAreaUUID = this.oldProjectAreapreference.Get(TeamDashboardProjectAreaPreference.PROJECT_AREA_UUID);
          string repository = this.oldProjectAreapreference.Get(TeamDashboardProjectAreaPreference.REPOSITORY);

          if (!string.IsNullOrEmpty(projectAreaUUID) && !string.IsNullOrEmpty(repository))
          {
            foreach (ProjectAreaWorkingCopy pawc in loggedInPAs)
            {
              // Matches on both repository URI and item id, and returns the first match. If
              // nothing matches, the result is null.
              if (repository.Equals(pawc.Parent.ConnectionInfo.RepositoryURI) && projectAreaUUID.Equals(((RepoItemDTO)pawc.DTO).ItemId))
              {
                return pawc;
              }
            }
          }
        }
      }

      return null;
    }

    public Boolean HasOldPreference
    {
      get
      {
        return this.hasOldPreference;
      }
    }
  }
}
