/*
 * Implements the generic cache over a Dictionary guarded by one lock object, so store, remove and
 * lookup each run their dictionary steps atomically. A null key makes the Dictionary throw
 * ArgumentNullException, which these methods rethrow as TeamFoundationException carrying the
 * original text. Lookup and removal return null for a missing key, so a stored null value cannot
 * be told apart from a miss.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.foundation.service.cachemanager
{
    public class SimpleCache<T> : ICache<T>
    {
        private Dictionary<T, object> cache;
        /// <summary>
        /// Single monitor shared by StoreObject, RemoveObject and GetObject.
        /// </summary>
        private Object cacheLock = new Object();

        public SimpleCache()
        {
            cache = new Dictionary<T, Object>();
        }
        public void StoreObject(T key, object storeObject, bool overwrite)
        {
            Object tempObject;
            try
            {
                if (overwrite == true)
                {
                    lock (cacheLock)
                    {
                        // Remove on an absent key just returns false, so the following Add never
                        // meets a duplicate and the new value replaces any old one.
                        cache.Remove(key);
                        cache.Add(key, storeObject);
                    }
                }
                else
                {
                    bool present = false;
                    lock (cacheLock)
                    {
                        // Without overwrite an existing entry wins and the new value is silently
                        // dropped; only an absent key gets stored.
                        present = cache.TryGetValue(key, out tempObject);
                        if (!present)
                        {
                            cache.Add(key, storeObject);
                        }
                    }
                }

            }
            catch (ArgumentNullException e)
            {
                // Reached for a null key; the original exception is flattened to its string.
                throw new TeamFoundationException(e.ToString());
            }
        }

        public Object RemoveObject(T key)
        {
            Object storeObject;
            try
            {
                bool present = false;
                lock (cacheLock)
                {
                    // The lookup and the Remove both run under the lock.
                    present = cache.TryGetValue(key, out storeObject);
                    if (present)
                    {
                        cache.Remove(key);
                    }
                }
                // The value was captured under the lock, so it is returned even if another thread
                // has since stored the key again.
                if (present)
                {
                    return storeObject;
                }
            }
            catch (ArgumentNullException e)
            {
                throw new TeamFoundationException(e.ToString());
            }
            return null;
        }

        public Object GetObject(T key)
        {
            Object storeObject;
            try
            {
                bool present = false;
                lock (cacheLock)
                {
                    present = cache.TryGetValue(key, out storeObject);
                }
                if (present)
                {
                    return storeObject;
                }
            }
            catch (ArgumentNullException e)
            {
                throw new TeamFoundationException(e.ToString());
            }
            return null;
        }

        public ICollection<Object> GetAllObjects()
        {            
            // Dictionary.Values is a live view over the cache, not a snapshot, so later stores and
            // removals show through it.
            ICollection<Object> allValues = cache.Values;
            return allValues;
        }

        public void MarkObjectsStale(T key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void MarkCacheStale()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region ICache<T> Members


        public void ClearCache()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CleanupCache()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        public void MarkStale(T key)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

}
