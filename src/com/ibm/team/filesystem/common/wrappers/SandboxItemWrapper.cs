/*
 * Describes a local file or folder through its file system handle, plus metadata that callers set
 * afterwards. That metadata covers the repository, component, context and state ids and names, and
 * the sharing, ignore, lock and symlink flags. The repository URL is taken from the repository's
 * connection info when Repository is assigned. Items are tagged for the query-result view.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using System.IO;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.common.wrappers
{
    public class SandboxItemWrapper : Wrapper
    {
        /// <summary>
        /// This keeps the URI of the last non-null repository assigned, so setting Repository to
        /// null leaves the old URL in place.
        /// </summary>
        private String repoURL;
        private ITeamRepository repository;

        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
            set
            {
                this.repository = value;
                if (this.repository != null)
                {
                    repoURL = this.repository.ConnectionInfo.RepositoryURI;
                }
            }
        }

        public string ComponentItemId { get; set; }

        public string ComponentName { get; set; }

        public string ContextItemId {
            get; set;
        }

        public string FileId
        {
            get; set;
        }

        public string StateId {
            get; set;
        }

        public string ContextName {
            get; set;
        }

        public bool IsWorkspaceContext {
            get; set;
        }

        /// <summary>
        /// IsFile and IsFolder are set only by the constructor from the handle's type.
        /// </summary>
        public bool IsFile { get; private set; }

        public bool IsFolder { get; private set; } 

        public bool IsShared { get; set; }

        public bool IsIgnored { get; set; }
 
        public bool IsLocked {get; set;}

        public string ShareRoot {get; set;}

        public bool IsSymLink { get; set; }

        public bool HasSymlinkParent { get; set; }

        public FileSystemInfo Handle { get; private set; }

        public SandboxItemWrapper(FileSystemInfo fileSystemInfo)
        {
            this.Handle = fileSystemInfo;
            // A FileInfo marks a file and a DirectoryInfo marks a folder, and IsSymLink is reset
            // in both cases. A null handle or any other type leaves all three flags false.
            // IsSymLink can still be set later through its public setter.
            if (this.Handle is FileInfo)
            {
                IsFile = true;
                IsFolder = false;
                IsSymLink = false;
            }
            else if (this.Handle is DirectoryInfo)
            {
                IsFile = false;
                IsFolder = true;
                IsSymLink = false;
            }
            ViewHint = WrapperViewContext.QUERYRESULT;
        }

        public override string RepositoryURL
        {
            get { return repoURL; }
        }
    }
}
