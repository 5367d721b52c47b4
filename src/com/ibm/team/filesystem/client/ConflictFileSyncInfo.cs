using System;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// One conflict in a loaded component, as the sync view lists it.
    /// </summary>
    public class ConflictFileSyncInfo
    {
        public int conflictId;
        public String versionableItemid;
        public String pathHint;
        public String newPathHint;

        public WorkspaceSyncDTO wsDTO = null;
        public ComponentSyncDTO csDTO = null;
        public ConflictSyncDTO cfsDTO = null;

        public ConflictFileSyncInfo() { }
    }
}
