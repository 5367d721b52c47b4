using com.ibm.team.scm.common;
using System.IO;

namespace com.ibm.team.filesystem.common.sandbox
{
    /// <summary>Simple structure for folder details</summary>
    public class SandboxFolderItem
    {
        /// <summary>Current sandbox folder</summary>
        public DirectoryInfo Directory { get; private set; }

        /// <summary>Constructs a sandbox folder item</summary>
        public SandboxFolderItem(DirectoryInfo dir)
        {
            this.Directory = dir;
        }
    }
}
