using System;
using System.Threading;

namespace com.ibm.team.foundation.core.locking
{
    /// <summary>
    /// Tries to take the monitor lock of an object for a limited time. Used in a using block: the
    /// lock, when taken, is released on Dispose. HasLock tells whether the wait succeeded.
    /// </summary>
    /// <typeparam name="T">The type of the object locked on</typeparam>
    public class TimedLock<T> : IDisposable where T : class
    {
        private readonly T target;
        private bool hasLock;

        /// <summary>
        /// Waits up to the given number of milliseconds for the lock of the target.
        /// </summary>
        public TimedLock(T target, int timeoutMilliseconds)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            this.target = target;
            Monitor.TryEnter(target, timeoutMilliseconds, ref hasLock);
        }

        /// <summary>
        /// True when the lock was taken and is still held.
        /// </summary>
        public bool HasLock
        {
            get { return hasLock; }
        }

        /// <summary>
        /// Releases the lock if it was taken.
        /// </summary>
        public void Dispose()
        {
            if (hasLock)
            {
                hasLock = false;
                Monitor.Exit(target);
            }
        }
    }
}
