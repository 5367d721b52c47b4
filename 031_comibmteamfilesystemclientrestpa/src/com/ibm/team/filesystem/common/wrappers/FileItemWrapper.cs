/*
 * Wraps one repository file item in a component of a workspace, holding its item id, name, an
 * optional FileItem object and an optional describing DTO. The repository URL, workspace id and
 * component id all come from the component wrapper. The state id is read from the FileItem when
 * one is held, and otherwise from a settable field. The relative path comes from the describing
 * DTO.
 */
namespace com.ibm.team.filesystem.common.wrappers {
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.repository.dtos;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.scm.common.wrappers;

    using FileItem = com.ibm.team.filesystem.FileItem;

public class FileItemWrapper : ResourceWrapper {
  private readonly ComponentWrapper componentWrapper;

  private readonly string fileItemId;

  private string fileItemStateId;

  private readonly string name;

  private readonly FileItem fileItem;

  private readonly Value describingDTO;

  /// <summary>
  /// The component wrapper and its WorkspaceWrapper must be non-null, the id non-empty and the name
  /// non-null; fileItem and describingDTO may be null.
  /// </summary>
  public FileItemWrapper(ComponentWrapper componentWrapper, string fileItemId, string name, FileItem fileItem, Value describingDTO) {
    Wrapper.AssertNotNull("componentWrapper", componentWrapper);
    Wrapper.AssertNotNull("componentWrapper.WorkspaceWrapper", componentWrapper.WorkspaceWrapper);
    Wrapper.AssertNotNullOrEmpty("fileItemId", fileItemId);
    Wrapper.AssertNotNull("name", name);
    this.componentWrapper = componentWrapper;
    this.fileItemId = fileItemId;
    this.fileItem = fileItem;
    this.describingDTO = describingDTO;
    this.name = name;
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

  public string FileItemId {
    get {
      return fileItemId;
    }
  }

  public string FileItemStateId {
    get {
      // A held FileItem wins, so a value given to the setter is only seen when FileItem is null.
      if (FileItem != null) {
        return FileItem.StateId;
      }
      return fileItemStateId;
    }
    set {
      fileItemStateId = value;
    }
  }

  public string Name {
    get {
      return name;
    }
  }

  public FileItem FileItem {
    get {
      return fileItem;
    }
  }

  public Value DescribingDTO {
    get {
      return describingDTO;
    }
  }

  public override string RelativePath {
    get {
      // A local change DTO gives its path and a change DTO gives only a path hint; a null DTO or
      // any other type yields null.
      if (describingDTO is LocalChangeSyncDTO) {
        return (describingDTO as LocalChangeSyncDTO).Path;
      }
      if (describingDTO is ChangeSyncDTO) {
        return (describingDTO as ChangeSyncDTO).PathHint;
      }
      return null;
    }
  }
}
}
