/*
 * Integer owner kinds with alternative spellings declared as aliases.
 */
using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.searchdata {
    public enum OwnerType {
        UNKNOWN = 0,
        CONTRIBUTOR = 1,
        PROJECT_AREA = 2,
        TEAM_AREA = 3,
        /// <summary>
        /// Each alias shares its target's value, so they compare equal and Enum.GetName returns one
        /// of them.
        /// </summary>
        Unknown = UNKNOWN, NONE = UNKNOWN, OWNER_UNKNOWN = UNKNOWN,
        contributor = CONTRIBUTOR, Contributor = CONTRIBUTOR, OWNER_CONTRIBUTOR = CONTRIBUTOR,
        projectarea = PROJECT_AREA, ProjectArea = PROJECT_AREA, OWNER_PROJECT = PROJECT_AREA,
        teamarea = TEAM_AREA, TeamArea = TEAM_AREA, OWNER_TEAM = TEAM_AREA
    }
}
