using System;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.events
{
  /// <summary>
  /// Used when passing the event arguments that are generally interesting to know and also arguments for when the build result must read a
  /// build contribution from the server. We pass in a build result wrapper so that we can find the repository that we need to hit, but note 
  /// that we also use the UUID since the build result wrapper is generally based on the headers, and does not contain the content information
  /// that we need to do proper processing.
  /// </summary>
  public sealed class RequestBuildContributionEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor, need to pass in the Wrapper (Generally based on the header, which we can still use for things
    /// like the RepositoryURL
    /// </summary>
    /// <param name="wrapper">BuildResultWrapper representing the header, with item information such as the repostiory URL</param>
    public RequestBuildContributionEventArgs(BuildResultWrapper wrapper)
    {
      // The wrapper is usually built from the build header, so only header data such as
      // RepositoryURL is dependable; contribution content has to be read from the server.
      Wrapper = wrapper;
    }

    /// <summary>
    /// Required build wrapper containing things such as the repository URL.  This wrapper was generally based on the build header
    /// so be careful knowing what you can use this for
    /// </summary>
    public BuildResultWrapper Wrapper { get; private set; }
  }
}
