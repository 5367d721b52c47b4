/*
 * Event data holding one public, writable flag, statusOnly, set from the constructor.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    using System;

    public sealed class SandboxCacheEventArgs : EventArgs
    {
        public bool statusOnly;

        public SandboxCacheEventArgs(bool status)
        {
            this.statusOnly = status;
        }
    }
}
