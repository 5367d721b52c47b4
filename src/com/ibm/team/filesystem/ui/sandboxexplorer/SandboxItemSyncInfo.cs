/*
 * Holds per-item sync flags for the sandbox explorer, where three property setters keep the
 * conflict states consistent with the plain direction flags. Match compares only the five conflict
 * and direction flags; Copy duplicates the fields without running any setters.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.repository.common;

    public sealed class SandboxItemSyncInfo
    {
        private bool unresolved;
        private bool conflict;
        private bool localConflict;

        public bool Unresolved
        {
            get { return unresolved; }
            set
            {
                unresolved = value;
                // Setting Unresolved to true clears Incoming and Outgoing only when Conflict is
                // already true; setting it to false changes nothing else.
                if (unresolved && Conflict)
                {
                    Incoming = false;
                    Outgoing = false;
                }
            }
        }

        public bool Conflict
        {
            get { return conflict; }
            set
            {
                conflict = value;
                // Setting Conflict to true clears both directions and forces Unresolved; because
                // the fields are public, setting Incoming afterwards still sticks, so the order of
                // assignment matters. Setting it to false leaves the other flags as they are.
                if (conflict)
                {
                    Incoming = false;
                    Outgoing = false;
                    Unresolved = true;
                }
            }
        }

        public bool LocalConflict
        {
            get { return localConflict; }
            set
            {
                localConflict = value;
                // Setting LocalConflict to true forces Unresolved, but the directions are cleared
                // only if Conflict is also set.
                if (localConflict)
                {
                    Unresolved = true;
                }
            }
        }

        public static bool Match(SandboxItemSyncInfo element, SandboxItemSyncInfo other)
        {
            return (element.Conflict == other.Conflict &&
                    element.LocalConflict == other.LocalConflict &&
                    element.Incoming == other.Incoming &&
                    element.Outgoing == other.Outgoing &&
                    element.Unresolved == other.Unresolved);
        }

        public bool StructuralChanges;
        public bool DeepStructuralChanges;

        public bool Outgoing;
        public bool Incoming;

        public bool Ignored;

        public bool Locked;

        public bool Shared;

        public bool Solution;

        public bool PotentialConflict;

        public bool Added;
        public bool Deleted;
        public bool Moved;

        /// <summary>
        /// A field-by-field copy; the setters are not run, so no flag changes another.
        /// </summary>
        public SandboxItemSyncInfo Copy()
        {
            return (SandboxItemSyncInfo)MemberwiseClone();
        }
    }
}
