/*
 * Holds one sandbox file as a FileInfo that the constructor sets once and callers can only read.
 */
#region Using Directives

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using System.IO;

#endregion

namespace com.ibm.team.filesystem.common.sandbox
{
    /// <summary>Simple structure for file details</summary>
    public class SandboxFileItem
    {
        /// <summary>Sandbox file</summary>
        public FileInfo File { get; private set; }

        /// <summary>Constructor</summary>
        public SandboxFileItem(FileInfo @file)
        {
            // The argument is stored as given and is not checked for null.
            this.File = @file;
        }

     }
}
