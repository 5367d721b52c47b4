using System;
using com.ibm.team.build.client.wrappers;
using core = com.ibm.team.foundation.core;

namespace com.ibm.team.build.events
{
  /// <summary>
  /// Simple holder class to hold the problem summary and error description field, to pre-populate the 
  /// web form to create a work item
  /// </summary>
  public sealed class CreateAssociateWorkItemWithTextEventArgs : EventArgs
  {
    /// <summary>
    /// Fields are public and writable, so handlers may change them before the work item form is
    /// filled in.
    /// </summary>
    public String ProblemSummary;
    public String ProblemDescription;
    public BuildResultWrapper Wrapper;

    /// <summary>
    /// Constructor that will build this CreateAssociateWorkItemWithTextEventArgs
    /// </summary>
    /// <param name="wrapper">Build result wrapper</param>
    /// <param name="problemSummary">Error or warning's summary</param>
    /// <param name="problemDescription">Error or warning's message</param>
    public CreateAssociateWorkItemWithTextEventArgs (BuildResultWrapper wrapper, String problemSummary, String problemDescription)
    {
      // The text values are stored as given, with no trimming or null checks.
      Wrapper = wrapper;
      ProblemSummary = problemSummary;
      ProblemDescription = problemDescription;
    }
  }
}
