/*
 * Wraps one repository symbolic link in a component of a workspace, mirroring FileItemWrapper: the
 * item id, name, an optional SymbolicLink object and an optional describing DTO. The repository
 * URL, workspace id and component id come from the component wrapper. The state id comes from the
 * held link when present, and from a settable field otherwise. The wrapper can be turned into a
 * FileItemWrapper with the same component, id and name. Its relative path is always null.
 */
namespace com.ibm.team.filesystem.common.wrappers {
    using com.ibm.team.repository.dtos;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.scm.common.wrappers;

    using SymbolicLink = com.ibm.team.filesystem.SymbolicLink;

public class SymbolicLinkItemWrapper : ResourceWrapper {
  private readonly ComponentWrapper componentWrapper;

  private readonly string symlinkItemId;

  private string symlinkStateId;

  private readonly string name;

  private readonly SymbolicLink symlink;

  private readonly Value describingDTO;

  /// <summary>
  /// Same preconditions as the file wrapper: a non-null component and workspace wrapper, a
  /// non-empty id and a non-null name.
  /// </summary>
  public SymbolicLinkItemWrapper(ComponentWrapper componentWrapper, string symlinkItemId, string name, SymbolicLink symlink, Value describingDTO) {
    Wrapper.AssertNotNull("componentWrapper", componentWrapper);
    Wrapper.AssertNotNull("componentWrapper.WorkspaceWrapper", componentWrapper.WorkspaceWrapper);
    Wrapper.AssertNotNullOrEmpty("symlinkItemId", symlinkItemId);
    Wrapper.AssertNotNull("name", name);
    this.componentWrapper = componentWrapper;
    this.symlinkItemId = symlinkItemId;
    this.symlink = symlink;
    this.describingDTO = describingDTO;
    this.name = name;
  }

  /// <summary>
  /// The link object, DTO and state id are not carried over, so the result's FileItemStateId is
  /// null until it is set.
  /// </summary>
  public FileItemWrapper ConvertToFileItemWrapper() {
    return new FileItemWrapper(componentWrapper, symlinkItemId, name, null, null);
  }

  public override string RepositoryURL {
    get {
      return componentWrapper.RepositoryURL;
    }
  }

  public override string WorkspaceId {
    get {
      return componentWrapper.WorkspaceId;
    }
  }

  public string ComponentId {
    get {
      return componentWrapper.ComponentId;
    }
  }

  public override ComponentWrapper ComponentWrapper {
    get {
      return componentWrapper;
    }
  }

  public string SymlinkItemId {
    get {
      return symlinkItemId;
    }
  }

  public string SymlinkStateId {
    get {
      // A held link's state wins over any value given to the setter.
      if (SymLink != null) {
        return SymLink.StateId;
      }
      return symlinkStateId;
    }
    set {
      symlinkStateId = value;
    }
  }

  public string Name {
    get {
      return name;
    }
  }

  public SymbolicLink SymLink {
    get {
      return symlink;
    }
  }

  public Value DescribingDTO {
    get {
      return describingDTO;
    }
  }

  /// <summary>
  /// Returns null even when a describing DTO is held.
  /// </summary>
  public override string RelativePath {
    get {
      return null;
    }
  }
}
}
