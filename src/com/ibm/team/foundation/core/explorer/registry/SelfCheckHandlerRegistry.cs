/*
 * Keeps one process-wide set of self-check handlers that callers register and unregister, and runs
 * each stored non-null handler on demand, gathering their CategoryStatus results into an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.explorer.registry
{
    public class SelfCheckHandlerRegistry
    {

        private static SelfCheckHandlerRegistry instance;

        public static SelfCheckHandlerRegistry DefaultInstance
        {
            get
            {
                // Created lazily on first access; later calls return the same object.
                if (instance == null)
                {
                    instance = new SelfCheckHandlerRegistry();
                }
                return instance;
            }
        }

        private HashSet<ISelfCheckRunHandler> handlers;

        private SelfCheckHandlerRegistry()
        {
            handlers = new HashSet<ISelfCheckRunHandler>();
        }

        /// <summary>
        /// The set stores equal handlers once, so a handler registered twice runs only once.
        /// </summary>
        public void Register(ISelfCheckRunHandler handler)
        {
            handlers.Add(handler);
        }

        public void Unregister(ISelfCheckRunHandler handler)
        {
            if (handlers.Contains(handler))
            {
                handlers.Remove(handler);
            }
        }

        /// <summary>
        /// Results follow the set's enumeration order, not registration order; a handler that
        /// throws ends the run with no array returned.
        /// </summary>
        public CategoryStatus[] RunHandlers()
        {
            List<CategoryStatus> resultList = new List<CategoryStatus>();
            foreach (ISelfCheckRunHandler handler in handlers)
            {
                if (handler != null)
                {
                    resultList.Add(handler.RunSelfCheck());
                }
            }
            return resultList.ToArray();
        }
    }
}
