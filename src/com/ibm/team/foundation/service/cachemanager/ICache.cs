/*
 * Declares a keyed object cache: store with optional overwrite, remove, lookup, listing all
 * values, marking entries or the whole cache stale, clearing and cleanup.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.exception;
namespace com.ibm.team.foundation.service.cachemanager
{
    public interface ICache<T>
    {
        void StoreObject(T key, Object storeObject, bool overwrite);
        Object RemoveObject(T key);
        Object GetObject(T key);
        ICollection<Object> GetAllObjects();
        void MarkStale(T key);
        void MarkCacheStale();
        void ClearCache();
        void CleanupCache();
    }
}
