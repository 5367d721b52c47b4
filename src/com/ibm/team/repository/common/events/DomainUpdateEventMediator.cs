/*
 * Holds one lazily created, process-wide instance with two events. Domain code calls
 * RaiseDomainAdded or RaiseDomainRemoved, and every subscriber attached through DefaultInstance
 * gets the domain's name.
 */
using System;

namespace com.ibm.team.repository.common.events
{
    /// <summary>
    /// Singleton through which a domain (for example source control, when its provider becomes
    /// active or inactive) tells the other parts that it was added or removed.
    /// </summary>
    public class DomainUpdateEventMediator
    {
        private static DomainUpdateEventMediator instance = null;
        private static object lockInstance = new object();

        public event EventHandler<DomainUpdateEventArgs> DomainAdded;

        public event EventHandler<DomainUpdateEventArgs> DomainRemoved;

        private DomainUpdateEventMediator()
        {
        }

        public static DomainUpdateEventMediator DefaultInstance
        {
            get
            {
                // The lock lets concurrent first calls create only one instance; every later call
                // still takes it.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new DomainUpdateEventMediator();
                    }
                }
                return instance;
            }
        }

        public void RaiseDomainAdded(string domainName)
        {
            // Copying the delegate first keeps a subscriber that detaches on another thread from
            // turning it null between check and call.
            EventHandler<DomainUpdateEventArgs> handlers = DomainAdded;
            if (handlers != null)
            {
                // Handlers run in order on the caller's thread; an exception from one stops the
                // rest and reaches the caller.
                handlers(this, new DomainUpdateEventArgs(domainName));
            }
        }

        public void RaiseDomainRemoved(string domainName)
        {
            EventHandler<DomainUpdateEventArgs> handlers = DomainRemoved;
            if (handlers != null)
            {
                handlers(this, new DomainUpdateEventArgs(domainName));
            }
        }
    }
}
