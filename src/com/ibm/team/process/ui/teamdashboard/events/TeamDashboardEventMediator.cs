using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.process.ui.teamdashboard.events
{
  /// <summary>
  /// This class has to handle the following events:
  ///   (i)   Adding a new query section to the dashboard
  ///   (ii)  Adding a new event log section to the dashboard
  /// </summary>
  public class TeamDashboardEventMediator
  {
    // All the delegates that want to listen in on the AddNewQuerySection event
    public event ExpanderChildrenComputer.GetContributedSections AddNewQuerySection;
    // All the delegates that want to listen in on the AddNewEventSection event
    public event ExpanderChildrenComputer.GetContributedSections AddNewEventSection;
    // All the delegates that want to listen in on the ProjectArea
    public event EventHandler<TeamDashboardProjectAreaSelectionChangedEventArgs> ProjectAreaforUnconfiguredSectionChanged;
    // All the delegates that want to listen in on the ProjectArea
    public event EventHandler<EventArgs> TeamDashboardProjectAreaStatusChanged;

    // The singleton instance of the event handler
    private static TeamDashboardEventMediator instance = new TeamDashboardEventMediator();

    /// <summary>
    /// Provides access to the singleton instance of the event handler
    /// </summary>
    public static TeamDashboardEventMediator Instance
    {
      get
      {
        // The field is already filled by its initializer, so this fallback only runs if the field
        // has been cleared.
        return TeamDashboardEventMediator.instance ?? 
               (TeamDashboardEventMediator.instance = new TeamDashboardEventMediator());
      }
    }

    /// <summary>
    /// Ctor
    /// </summary>
    private TeamDashboardEventMediator()
    {

    }

    /// <summary>
    /// When the add new query section event is raised, it will inuturn call on
    /// all the listeners in the invocation list.  This method returns an empty list
    /// if there are no listeneres around
    /// </summary>
    /// <param name="sectionProvider"></param>
    /// <param name="monitor"></param>
    /// <returns></returns>
    public List<AbstractExpanderItem> RaiseAddNewQuerySectionEvent(ExpanderChildrenComputer sectionProvider, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
    {
      // A null event means no subscribers; callers then get an empty list rather than null.
      if (null != this.AddNewQuerySection)
      {
        // The whole invocation list is passed so the provider can call each contributor on its own
        // and collect their sections.
        Delegate[] invocationList = this.AddNewQuerySection.GetInvocationList();
        return sectionProvider.PopulateContributedSections(invocationList, monitor);
      }
      else return new List<AbstractExpanderItem>();
    }

    /// <summary>
    /// When the add new event section event is raised, it will inuturn call on
    /// all the listeners in the invocation list.  This method returns an empty list
    /// if there are no listeneres around
    /// </summary>
    /// <param name="sectionProvider"></param>
    /// <param name="monitor"></param>
    /// <returns></returns>
    public List<AbstractExpanderItem> RaiseAddNewEventSectionEvent(ExpanderChildrenComputer sectionProvider, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
    {
      // Same rule as the query section event: no subscribers gives an empty list.
      if (null != this.AddNewEventSection)
      {
        Delegate[] invocationList = this.AddNewEventSection.GetInvocationList();
        return sectionProvider.PopulateContributedSections(invocationList, monitor);
      }
      else return new List<AbstractExpanderItem>();
    }

    /// <summary>
    /// Helper method that raises ProjectArea changed event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnTeamDashBoardProjectAreasChanged(object sender, EventArgs args)
    {
      if (this.TeamDashboardProjectAreaStatusChanged != null)
      {
        // Snapshot of the subscribers. Each one is invoked separately so a failing handler does
        // not stop the rest.
        Delegate[] handlers = TeamDashboardProjectAreaStatusChanged.GetInvocationList();
        foreach (Delegate handler in handlers)
        {
          try
          {
            // The mediator, not the original sender, is passed as sender. DynamicInvoke wraps
            // handler exceptions in TargetInvocationException, which the catch absorbs.
            handler.DynamicInvoke(this, args);
          }
          catch (Exception ex)
          {
            // Failures are only traced at Info level and never rethrown to the caller.
            RTCTrace.Msg(TraceLevel.Info, "TeamDashboard:OnTeamDashBoardProjectAreasChanged: Error invoking event : :" + ex);
          }
        }
      }
    }

    /// <summary>
    /// Helper method that raises ProjectArea changed event for Common Selection Config Sections
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnUnConfiguredSectionProjectAreasChange(object sender, TeamDashboardProjectAreaSelectionChangedEventArgs args)
    {
      if (null != this.ProjectAreaforUnconfiguredSectionChanged)
      {
        Delegate[] invocationList = this.ProjectAreaforUnconfiguredSectionChanged.GetInvocationList();
        foreach (Delegate handler in invocationList)
        {
          try
          {
            // As above, the mediator is the sender, and one handler's exception does not reach the
            // others or the caller.
            handler.DynamicInvoke(this, args);
          }
          catch (Exception ex)
          {
            RTCTrace.Msg(TraceLevel.Info, "TeamDashboard:OnUnCnfiguredSectionProjectAreasChange: Error invoking event : :" + ex);
          }
        }
      }
    }
  }

  /// <summary>
  /// Custom Event Args Obj containing the information about Project Area Selection changed
  /// </summary>
  public class TeamDashboardProjectAreaSelectionChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Holds the caller's list by reference, so later changes to that list are visible to handlers.
    /// </summary>
    public List<ProjectAreaWorkingCopy> ProjectAreas { get; private set; }

    public TeamDashboardProjectAreaSelectionChangedEventArgs(List<ProjectAreaWorkingCopy> projectAreas)
    {
      ProjectAreas = projectAreas;
    }
  }
}
