using System;

namespace com.ibm.team.repository.common.events
{
    /// <summary>
    /// Names the domain (for example "SCM") that was added to or removed from the client.
    /// </summary>
    public class DomainUpdateEventArgs : EventArgs
    {
        public readonly string domainName;

        public DomainUpdateEventArgs(string domainName)
        {
            this.domainName = domainName;
        }
    }
}
