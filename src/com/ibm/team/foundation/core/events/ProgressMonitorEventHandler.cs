/*
 * An event callback that also passes the handler a progress monitor, for any EventArgs subtype.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.core.events
{
    public delegate void ProgressMonitorEventHandler<T>(Object sender, T e, IProgressMonitor monitor) where T : EventArgs;
}
