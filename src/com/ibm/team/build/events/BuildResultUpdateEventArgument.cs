using System;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.events
{
  /// <summary>
  /// Contain a BuildResultWrapper and a bool. True for time to delete the result, false for update.
  /// </summary>
  public sealed class BuildResultUpdateEventArgument : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="wrapper"></param>
    /// <param name="shouldDelete"></param>
    public BuildResultUpdateEventArgument(BuildResultWrapper wrapper, bool shouldDelete)
    {
      // A true shouldDelete means the result's editor is to be removed; false means it should be
      // refreshed with this wrapper.
      Wrapper = wrapper;
      IsDeleteResult = shouldDelete;
    }

    /// <summary>
    /// Gets the Build Result wrapper
    /// </summary>
    public BuildResultWrapper Wrapper { get; private set; }

    /// <summary>
    /// True if it's time to delete the editor, false for update.
    /// </summary>
    public bool IsDeleteResult { get; private set; }
  }
}
