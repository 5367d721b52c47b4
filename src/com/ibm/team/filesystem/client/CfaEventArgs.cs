namespace com.ibm.team.filesystem.client
{
    using System;

    /// <summary>
    ///   Event args naming the copy file area (sandbox) an event is about
    /// </summary>
    public class CfaEventArgs : EventArgs
    {
        /// <summary>
        ///   Gets the copy file area path, as the caller gave it
        /// </summary>
        public String CopyFileArea { get; private set; }

        public CfaEventArgs(String copyFileArea)
        {
            this.CopyFileArea = copyFileArea;
        }
    }
}
