using System;
using System.Collections.Generic;

using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui.projectareaselection
{
  /// <summary>
  /// Holds the project area that was selected as the default one.
  /// </summary>
  public class ConnectedProjectAreas
  {
    static readonly ConnectedProjectAreas instance = new ConnectedProjectAreas();

    /// <summary>
    /// Event handler type which is fired for changes in the default project area.
    /// </summary>
    /// <param name="before">The default project area before the change.</param>
    /// <param name="after">The default project area after the change.</param>
    public delegate void DefaultProjectAreaChangedEventHandler(ProjectAreaWorkingCopy before, ProjectAreaWorkingCopy after);

    /// <summary>
    /// Returns the singleton instance.
    /// </summary>
    public static ConnectedProjectAreas DefaultInstance
    {
      get
      {
        return instance;
      }
    }

    /// <summary>
    /// The default project area changed.
    /// This event is fired after any change.
    /// </summary>
    public event DefaultProjectAreaChangedEventHandler DefaultProjectAreaChanged;

    private ProjectAreaWorkingCopy defaultProjectArea = null;

    private ConnectedProjectAreas()
    {
    }

    /// <summary>
    /// Returns the project area that was marked as "default".
    /// Can also return null if no default project area has been selected or if the default project area
    /// was logged off in the meantime.
    /// </summary>
    /// <returns>the project area that was marked as "default" or <code>null</code> if the default project area
    /// is no longer available</returns>
    public ProjectAreaWorkingCopy GetDefaultProjectArea()
    {
      return GetDefaultProjectArea(false);
    }

    /// <summary>
    /// Returns the project area that was marked as "default".
    /// Can also return null if no default project area has been selected or if the default project area
    /// was logged off in the meantime.
    /// </summary>
    /// <param name="includeLoggedOut">include even logged out project areas in the list</param>
    /// <returns>the project area that was marked as "default" or <code>null</code> if the default project area
    /// is no longer available</returns>
    public ProjectAreaWorkingCopy GetDefaultProjectArea(bool includeLoggedOut)
    {
      return Validate(defaultProjectArea, includeLoggedOut);
    }

    /// <summary>
    /// Returns the project area that was marked as "default" with fallback to the first other project area.
    /// Will only return null when there's no project area at all connected.
    /// </summary>
    /// <returns>the project area either marked as "default" or another project area or <code>null</code> if there's
    /// no connected project area</returns>
    public ProjectAreaWorkingCopy GetDefaultProjectAreaFallBack()
    {
      return GetDefaultProjectAreaFallBack(false);
    }

    /// <summary>
    /// Returns the project area that was marked as "default" with fallback to the first other project area.
    /// Will only return null when there's no project area at all connected.
    /// </summary>
    /// <param name="includeLoggedOut">include even logged out project areas in the list</param>
    /// <returns>the project area either marked as "default" or another project area or <code>null</code> if there's
    /// no connected project area</returns>
    public ProjectAreaWorkingCopy GetDefaultProjectAreaFallBack(bool includeLoggedOut)
    {
      // A stored default is dropped when it is no longer among the connected areas, its connection
      // is logged out (unless includeLoggedOut), or its connection has an error; any of these
      // triggers the fallback.
      ProjectAreaWorkingCopy result = Validate(defaultProjectArea, includeLoggedOut);
      if (result == null)
      {
        result = GetFallBackProjectArea(null, includeLoggedOut);
      }
      return result;
    }

    /// <summary>
    /// Returns the project area that was marked as "default" with project area to the first other project area in
    /// the given repository. Will only return null when there's no project area at all connected in the given repository.
    /// </summary>
    /// <param name="restrictingRepository">can be <code>null</code>, if null then just return the result from the
    /// method without any parameter.</param>
    /// <returns>the project area either marked as "default" or another project area or <code>null</code> if there's
    /// no connected project area</returns>
    public ProjectAreaWorkingCopy GetDefaultProjectAreaFallBack(ITeamRepository restrictingRepository)
    {
      return GetDefaultProjectAreaFallBack(restrictingRepository, false);
    }

    /// <summary>
    /// Returns the project area that was marked as "default" with project area to the first other project area in
    /// the given repository. Will only return null when there's no project area at all connected in the given repository.
    /// </summary>
    /// <param name="restrictingRepository">can be <code>null</code>, if null then just return the result from the
    /// method without any parameter.</param>
    /// <param name="includeLoggedOut">include even logged out project areas in the list</param>
    /// <returns>the project area either marked as "default" or another project area or <code>null</code> if there's
    /// no connected project area</returns>
    public ProjectAreaWorkingCopy GetDefaultProjectAreaFallBack(ITeamRepository restrictingRepository, bool includeLoggedOut)
    {
      // The stored default is considered only when no repository restriction is given or it
      // belongs to the restricting repository; a default from another repository is ignored, so
      // the first valid area of the restricting repository wins.
      if ((restrictingRepository != null && defaultProjectArea != null && restrictingRepository.Equals(defaultProjectArea.Parent)) || restrictingRepository == null)
      {
        // Validate returning null falls through to the first valid area of the same scope, so null
        // is returned only when no area in scope passes validation.
        return Validate(defaultProjectArea, includeLoggedOut) ?? GetFallBackProjectArea(restrictingRepository, includeLoggedOut);
      }
      else
      {
        return GetFallBackProjectArea(restrictingRepository, includeLoggedOut);
      }
    }

    /// <summary>
    /// Sets the project area marked as "default". Can also be set to <code>null</code>.
    /// Fires the DefaultProjectAreaChanged event with the before and after value.
    /// </summary>
    /// <param name="projectArea">the new default project area</param>
    public void SetDefaultProjectArea(ProjectAreaWorkingCopy projectArea)
    {
      // The event is raised even when the new value equals the old one, including null to null, so
      // listeners must tolerate before and after being the same.
      ProjectAreaWorkingCopy before = defaultProjectArea;
      defaultProjectArea = projectArea;
      RaiseDefaultProjectAreaChangedEvent(before, defaultProjectArea);
    }

    private static ProjectAreaWorkingCopy Validate(ProjectAreaWorkingCopy projectArea, Boolean includeLoggedOut)
    {
      // Membership is checked against all connected areas including logged out ones; the login
      // state is judged separately below so that includeLoggedOut can relax it.
      if (projectArea == null || !IsConnectedProjectArea(projectArea))
      {
        return null;
      }
      ITeamRepository connection = projectArea.Parent;
      // The error state is checked regardless of includeLoggedOut, so a connection in error never
      // yields a default, even when logged out areas are requested.
      if ((!includeLoggedOut && connection.State != TeamRepositoryState.LOGGED_IN) || connection.ErrorState != TeamRepositoryErrorState.NO_ERROR)
      {
        return null;
      }
      return projectArea;
    }

    private static Boolean IsConnectedProjectArea(ProjectAreaWorkingCopy projectArea)
    {
      Boolean result = false;
      // Each call fetches and deduplicates the whole connected list, so validation costs a full
      // scan per call and is repeated per candidate in the fallback loop.
      List<ProjectAreaWorkingCopy> allConnectedProjectAreas = ProjectAreaPicker.GetAllConnectedProjectAreas(true);
      ProjectAreaComparer comparer = new ProjectAreaComparer();
      foreach (ProjectAreaWorkingCopy connectedProjectArea in allConnectedProjectAreas)
      {
        // Matching uses ProjectAreaComparer rather than reference equality, so an equal working
        // copy from another connection still counts as connected.
        if(comparer.Equals(connectedProjectArea, projectArea))
        {
          result = true;
          break;
        }
      }
      return result;
    }

    private static ProjectAreaWorkingCopy GetFallBackProjectArea(ITeamRepository restrictingRepository, bool includeLoggedOut)
    {
      List<ProjectAreaWorkingCopy> allConnectedProjectAreas = ProjectAreaPicker.GetAllConnectedProjectAreas(restrictingRepository, includeLoggedOut);

      foreach (ProjectAreaWorkingCopy allConnectedProjectArea in allConnectedProjectAreas)
      {
        // Candidates are validated again because the list filters only by login state; an area
        // whose connection has an error is skipped and the next one is tried.
        ProjectAreaWorkingCopy validProjectArea = Validate(allConnectedProjectArea, includeLoggedOut);
        if (validProjectArea != null)
        {
          return validProjectArea;      
        }
      }

      return null;
    }

    private void RaiseDefaultProjectAreaChangedEvent(ProjectAreaWorkingCopy before, ProjectAreaWorkingCopy after)
    {
      // The handler is read twice without a local copy, so the event is meant to be raised from
      // one thread only.
      if (DefaultProjectAreaChanged != null)
      {
        DefaultProjectAreaChanged(before, after);
      }
    }
  }
}
