/*
 * Describes a local sandbox file or folder through its FileSystemInfo handle, plus settable
 * repository details such as component, context, file and state ids and sharing, ignore, lock and
 * symlink flags. Whether the item is a file or a folder is fixed in the constructor from the
 * handle's runtime type. The repository URL is cached from the repository's connection info when a
 * non-null repository is assigned.
 */
namespace com.ibm.team.filesystem.common.wrappers {
    using System.IO;
    using com.ibm.team.repository.common;

    using com.ibm.team.foundation.core.wrappers;
public class SandboxItemWrapper : Wrapper {
  public ITeamRepository Repository {
    get {
      return repository;
    }
    set {
      repository = value;
      // Assigning null keeps the URL cached from the last non-null repository.
      if (repository != null) {
        repoURL = repository.ConnectionInfo.RepositoryURI;
      }
    }
  }

  public string ComponentItemId {
    get;
    set;
  }

  public string ComponentName {
    get;
    set;
  }

  public string ContextItemId {
    get;
    set;
  }

  public string FileId {
    get;
    set;
  }

  public string StateId {
    get;
    set;
  }

  public string ContextName {
    get;
    set;
  }

  public bool IsWorkspaceContext {
    get;
    set;
  }

  public bool IsFile {
    get;
    private set;
  }

  public bool IsFolder {
    get;
    private set;
  }

  public bool IsShared {
    get;
    set;
  }

  public bool IsIgnored {
    get;
    set;
  }

  public bool IsLocked {
    get;
    set;
  }

  public string ShareRoot {
    get;
    set;
  }

  public bool IsSymLink {
    get;
    set;
  }

  public bool HasSymlinkParent {
    get;
    set;
  }

  public FileSystemInfo Handle {
    get;
    private set;
  }

  /// <summary>
  /// A handle that is neither a FileInfo nor a DirectoryInfo, null included, leaves IsFile,
  /// IsFolder and IsSymLink at false.
  /// </summary>
  public SandboxItemWrapper(FileSystemInfo fileSystemInfo) {
    Handle = fileSystemInfo;
    if (Handle is FileInfo) {
      IsFile = true;
      IsFolder = false;
      IsSymLink = false;
    } else if (Handle is DirectoryInfo) {
      IsFile = false;
      IsFolder = true;
      IsSymLink = false;
    }
    ViewHint = WrapperViewContext.FILE_SYSTEM;
  }

  public override string RepositoryURL {
    get {
      return repoURL;
    }
  }
  private string repoURL;

  private ITeamRepository repository;
}
}
