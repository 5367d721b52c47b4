using System;
using System.Text;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Sync state of one resource of the current copy file area, as the sync cache keeps it by
    /// relative path. A fresh instance has every flag false: not shared, nothing pending.
    /// </summary>
    public class SyncInfo
    {
        /// <summary>
        /// The resource is under the copy file area (for the solution file: the solution is
        /// shared).
        /// </summary>
        public bool Shared;

        /// <summary>
        /// The resource is the solution file.
        /// </summary>
        public bool Solution;

        public bool Ignored;

        /// <summary>
        /// The resource is locked; LockInfo then holds the lock decoration.
        /// </summary>
        public bool Locked;
        public String LockInfo;

        /// <summary>
        /// The resource has an unresolved local change; Addition says whether that change adds it.
        /// </summary>
        public bool Unresolved;
        public bool Addition;

        public bool Conflict;
        public bool LocalConflict;
        public bool Incoming;
        public bool Outgoing;

        /// <summary>
        /// Compares the states the sync view gives (unresolved, addition, conflicts, incoming,
        /// outgoing); the other fields are set on lookup and are left out. Neither argument may be
        /// null.
        /// </summary>
        public static bool Match(SyncInfo element, SyncInfo other)
        {
            return element.Unresolved == other.Unresolved &&
                   element.Addition == other.Addition &&
                   element.Conflict == other.Conflict &&
                   element.LocalConflict == other.LocalConflict &&
                   element.Incoming == other.Incoming &&
                   element.Outgoing == other.Outgoing;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder("SyncInfo[");
            sb.Append("shared=").Append(Shared);
            sb.Append(", solution=").Append(Solution);
            sb.Append(", ignored=").Append(Ignored);
            sb.Append(", locked=").Append(Locked);
            sb.Append(", unresolved=").Append(Unresolved);
            sb.Append(", addition=").Append(Addition);
            sb.Append(", conflict=").Append(Conflict);
            sb.Append(", localConflict=").Append(LocalConflict);
            sb.Append(", incoming=").Append(Incoming);
            sb.Append(", outgoing=").Append(Outgoing);
            sb.Append("]");
            return sb.ToString();
        }
    }
}
