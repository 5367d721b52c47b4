using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common.resources;

namespace com.ibm.team.filesystem.common
{
    /// <summary>
    /// Provides a granular path based file lock object.
    /// </summary>
    public class FileLocking
    {
        private static FileLocking instance;
        private Dictionary<String, FileLock> fileLocks = new Dictionary<string, FileLock>();
        private Object lockMap = new Object();
        private static Object lockInstance = new Object();

        private FileLocking() { }

        public static FileLocking DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FileLocking();
                    }               
                }
                return instance;
            }
        }

        /// <summary>
        /// Lock the given path.
        /// </summary>
        /// <param name="path">file path to lock</param>
        /// <returns>true if lock succeeds otherwise false</returns>
        public bool Lock(String path, long timeout, IProgressMonitor monitor)
        {
            // The map lock is held for the whole wait, so other Lock and Unlock calls block until
            // this attempt succeeds or times out.
            lock (this.lockMap)
            {              
                // If we already locked this path then we can just return as we already acquired it.
                if (fileLocks.ContainsKey(path.ToLower()))
                {
                    return true;
                }
                                        
                // Poll interval; the work total is timeout / interval, e.g. a 1000 ms timeout
                // gives 20 ticks of 50 ms.
                int interval = 50; /* milliseconds */
                int totalWorkWork = (int)timeout / interval;
                try
                {
                    monitor = ProgressMonitorUtil
                       .BeginWork(monitor,
                              String.Format(FilesystemCommonResources.ACQUIRE_LOCK_FOR_FILE, path),
                           totalWorkWork);
                    // Try to acquire lock within a timeout period
                    DateTime timeoutDateTime = DateTime.Now.AddMilliseconds((double)timeout);
                    // A zero or negative timeout skips the loop entirely and returns false without
                    // trying once.
                    while (DateTime.Now.CompareTo(timeoutDateTime) < 0) /* DateTime.Now < timeout*/
                    {
                        FileLock fileLock = new FileLock(path);
                        bool status = fileLock.acquireLock();
                        if (status == true)
                        {
                            // Remember this lock so that it can be released later
                            fileLocks.Add(path.ToLower(), fileLock);
                            monitor.Done();
                            return true;
                        }
                        monitor.Worked(1);
                        System.Threading.Thread.Sleep(interval);
                    }

                    // Timeout while trying to get lock
                    return false;
                }
                finally
                {
                    // Runs on every exit path, so the monitor is closed even when the success
                    // branch has already called Done.
                    monitor.Done();
                }           
            }
        }

        /// <summary>
        /// Unlock the given path
        /// </summary>
        /// <param name="path">path to unlock</param>
        /// <returns></returns>
        public bool Unlock(String path)
        {
            lock (this.lockMap)
            {
                //If we no longer have a lock for this path then we can return true as we already unlocked it.
                if (!fileLocks.ContainsKey(path.ToLower()))
                {
                    return true;
                }

                FileLock fileLock = fileLocks[path.ToLower()];
                bool status = fileLock.releaseLock();
                // The entry is kept on failure, so a later Unlock can retry releasing the same
                // stream.
                if(status == true)
                {
                    fileLocks.Remove(path.ToLower());
                }
                return status;
            }
        }
    }
}
