using System;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.events
{
  /// <summary>
  /// Simple BuildResultWrapper holder class, used when firing off our BuildResultEditorClickEvent
  /// </summary>
  public sealed class BuildResultEditorClickEventArgs : EventArgs
  {
    //Wrapper of this build result
    public BuildResultWrapper Wrapper;

    /// <summary>
    /// Mostly used with the Events subsystem here, this class holds the build result
    /// wrapper that we are considering
    /// </summary>
    /// <param name="wrapper">The build result wrapper that we are going to update</param>
    public BuildResultEditorClickEventArgs(BuildResultWrapper wrapper)
    {
      // The wrapper is stored as given and is readable and writable through a public field.
      Wrapper = wrapper;
    }
    
  }
}
