/*
 * Reduces a component's sync and lock state to booleans for its glyph. The DTO constructor sets
 * the unresolved, conflict, incoming and outgoing flags, and UpdateLockFlags sets the lock flags.
 * ApplyChildFlags folds a subcomponent's flags into its parent, so a parent shows a state when any
 * descendant has it. The parameterless constructor leaves every flag false, which makes it a
 * neutral starting value for collecting children's flags.
 */
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.ui
{
    public class ComponentGlyphFlags
    {
        public ComponentGlyphFlags()
        {

        }

        /// <summary>
        /// Unresolved and Conflicts are set when at least one unresolved folder entry has local
        /// changes or conflicts; null or empty arrays leave them false. Each direction is set by a
        /// non-empty change set list or baseline list on that side, or by one of its three add,
        /// remove or replace booleans.
        /// </summary>
        public ComponentGlyphFlags(ComponentSyncDTO componentDTO)
        {
            if (componentDTO.Unresolved != null && componentDTO.Unresolved.Length > 0)
            {
                foreach (UnresolvedFolderSyncDTO uDTO in componentDTO.Unresolved)
                {
                    if (uDTO.LocalChanges != null && uDTO.LocalChanges.Length > 0)
                    {
                        Unresolved = true;
                    }
                    if (uDTO.Conflicts != null && uDTO.Conflicts.Length > 0)
                    {
                        Conflicts = true;
                    }
                }
            }

            if ((componentDTO.OutgoingChangeSetsAfterBasis != null && componentDTO.OutgoingChangeSetsAfterBasis.Length > 0) || (componentDTO.OutgoingBaselines != null && componentDTO.OutgoingBaselines.Length > 0) ||
                componentDTO.LocalAddedType || componentDTO.LocalRemovedType || componentDTO.ReplacedLocal)
            {
                Outgoing = true;
            }

            if ((componentDTO.IncomingChangeSetsAfterBasis != null && componentDTO.IncomingChangeSetsAfterBasis.Length > 0) || (componentDTO.IncomingBaselines != null && componentDTO.IncomingBaselines.Length > 0) ||
                componentDTO.TargetAddedType || componentDTO.TargetRemovedType || componentDTO.Replaced)
            {
                Incoming = true;
            }

        }

        public bool Unresolved { get; private set; }
        public bool Conflicts { get; private set; }
        public bool Incoming { get; private set; }
        public bool Outgoing { get; private set; }
        public bool TeamLock { get; private set; }
        public bool UserLock { get; private set; }
        public bool LocalTeamLock { get; private set; }
        public bool LocalUserLock { get; private set; }
        public bool ComponentLock { get; private set; }
        public int SubcomponentsWithLocksCount { get; private set; }
        public bool Cycle { get; set; }

        /// <summary>
        /// Only the four status flags, TeamLock, UserLock and the counter pass upward;
        /// LocalTeamLock, LocalUserLock, ComponentLock and Cycle stay per component. The counter
        /// rises once for each child with any lock, so two locked children give 2.
        /// </summary>
        public void ApplyChildFlags(ComponentGlyphFlags childFlags)
        {
            if(childFlags == null)
            {
                return;
            }
            Unresolved = Unresolved || childFlags.Unresolved;
            Conflicts = Conflicts || childFlags.Conflicts;
            Incoming = Incoming || childFlags.Incoming;
            Outgoing = Outgoing || childFlags.Outgoing;
            TeamLock = TeamLock || childFlags.TeamLock;
            UserLock = UserLock || childFlags.UserLock;
            if (childFlags.UserLock || childFlags.TeamLock)
            {
                SubcomponentsWithLocksCount++;
            }
        }

        /// <summary>
        /// A component lock held by the current user counts as a user lock, and one held by anyone
        /// else counts as a team lock. For example, CurrentUser false with no file locks gives
        /// LocalTeamLock true and LocalUserLock false. TeamLock and UserLock are only ever raised
        /// here, so flags already gathered from children stay.
        /// </summary>
        public void UpdateLockFlags(ContributorNameDTO componentLockedBy, bool filesLockedByUser, bool filesLockByTeam)
        {
            LocalTeamLock = filesLockByTeam || (componentLockedBy != null && !componentLockedBy.CurrentUser);
            LocalUserLock = filesLockedByUser || (componentLockedBy != null && componentLockedBy.CurrentUser);
            TeamLock = TeamLock || LocalTeamLock;
            UserLock = UserLock || LocalUserLock;
            ComponentLock = componentLockedBy != null;
        }
    }
}
