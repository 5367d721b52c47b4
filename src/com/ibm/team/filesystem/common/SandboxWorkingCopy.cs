/*
 * Records a sandbox by its display name and last-used time, as a wrapper with no repository URL.
 */
using com.ibm.team.foundation.core.wrappers;
using System;

namespace com.ibm.team.filesystem.common
{
    public class SandboxWorkingCopy : Wrapper
    {
        string lastUsedTime;
        public string DisplayName { get; private set; }
        public string LastUsedTime { get { return this.lastUsedTime; } set { this.lastUsedTime = value; } }

        public SandboxWorkingCopy(String sandboxName) : base()
        {
            this.DisplayName = sandboxName;
            // The current UTC time is stored as the DateTime.ToBinary number written out as
            // decimal text, and the history code compares these values as text.
            this.LastUsedTime = DateTime.UtcNow.ToBinary().ToString();
        }

        public SandboxWorkingCopy(String sandboxName, string lastUsed) : base()
        {
            this.DisplayName = sandboxName;
            this.LastUsedTime = lastUsed;
        }

        public override string RepositoryURL
        {
            get { return null;}
        }
    }
}
