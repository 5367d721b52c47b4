/*
 * Holds the repository, workspace and component that a port editor shows, together with their
 * display names and a copy file area. It defines equality so that two inputs naming the same
 * component in the same workspace and repository match.
 */
using com.ibm.team.filesystem.ui.portui;
using System;

namespace com.ibm.team.filesystem.ui
{
  /// <summary>
  /// Editor input.
  /// </summary>
  public class PortEditorInput
  {
    public string RepositoryUrl { get; private set; }
    public string WorkspaceId { get; private set; }
    public string WorkspaceName { get; private set; }
    public string ComponentId { get; private set; }
    public string ComponentName { get; private set; }
    public string CopyFileArea { get; private set; }

    /// <summary>
    /// Reference to the editor showing this input.
    /// Used for broken gap/port or other gap/port problems. Cannot be fixed without reload.
    /// </summary>
    public TabbedPortEditor PortEditor { get; set; }

    public PortEditorInput(string repositoryUrl, string workspaceId, string workspaceName, string componentId, string componentName, string copyFileArea)
    {
      RepositoryUrl = repositoryUrl;
      WorkspaceId = workspaceId;
      WorkspaceName = workspaceName;
      ComponentId = componentId;
      ComponentName = componentName;
      CopyFileArea = copyFileArea;
    }

    public override bool Equals(object obj)
    {
      if (obj is PortEditorInput) 
      {
        PortEditorInput rhs = obj as PortEditorInput;
        // Only ComponentId, WorkspaceId and RepositoryUrl are compared, ordinally and
        // case-sensitively. The names, CopyFileArea and PortEditor are ignored, and a null obj or
        // an object of another type gives false.
        return this.ComponentId.Equals(rhs.ComponentId) && this.WorkspaceId.Equals(rhs.WorkspaceId) && this.RepositoryUrl.Equals(rhs.RepositoryUrl);
      }
      return false;
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // This combines the same three fields as Equals, so equal inputs hash alike. With hashes
        // a, b and c the result is 506447 + 961a + 31b + c, wrapping on overflow inside unchecked.
        int hash = 17;
        hash = hash * 31 + ComponentId.GetHashCode();
        hash = hash * 31 + WorkspaceId.GetHashCode();
        hash = hash * 31 + RepositoryUrl.GetHashCode();
        return hash;
      }
    }
  }
}
