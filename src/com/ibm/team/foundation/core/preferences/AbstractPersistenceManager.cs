/*
 * Base for persistence managers whose Dispose writes state by calling the subclass's Save.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.foundation.core.preferences
{
    public abstract class AbstractPersistenceManager : IDisposable
    {
        public abstract void Save();
        public virtual void Dispose()
        {
            Save();
        }
    }
}
