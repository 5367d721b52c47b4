/*
 * Event data holding a sandbox path in a public field.
 */
using System;

namespace com.ibm.team.explorer.notification.events
{
    internal sealed class WorkAreaEventArgs : EventArgs
    {
        public string SandboxPath;        
    }
}
