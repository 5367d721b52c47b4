/*
 * A single process-wide list of OperationData entries, created lazily with a double-checked lock.
 * AddItem and ClearData change the list under one lock, and AddItem ignores an item the list
 * already contains. GetData hands out the live list without locking.
 */
using com.ibm.team.foundation.core.data;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.process.ui.teamadvisor.data
{
    /// <summary>
    /// Model that tracks the advise data from the service
    /// </summary>
    class AdviseDataModel
    {
        private readonly object dataLock;
        private static object instanceLock = new object();
        private static AdviseDataModel instance;
        private IList<OperationData> MessageData { get; set; } 

        private AdviseDataModel()
        {
            dataLock = new object();
            MessageData = new List<OperationData>(); 
        }

        /// <summary>
        /// The second null check inside the lock stops two threads that both saw null from each
        /// creating an instance.
        /// </summary>
        public static AdviseDataModel DefaultInstance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                            instance = new AdviseDataModel();
                    }
                }

                return instance; 
            }
        }

        /// <summary>
        /// Returns the underlying list itself, not a copy, and takes no lock, so later adds and
        /// clears show through it.
        /// </summary>
        public IEnumerable<OperationData> GetData()
        {
            return MessageData; 
        }

        public void AddItem(OperationData item)
        {
            lock (dataLock)
            {
                // Contains uses OperationData's equality; an equal item is silently skipped.
                if (!MessageData.Contains(item))
                    MessageData.Add(item);
            }
        }

        public void ClearData()
        {
            lock (dataLock)
            {
                MessageData.Clear(); 
            }
        }
    }
}
