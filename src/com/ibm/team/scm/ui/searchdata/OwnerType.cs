/*
 * Four owner kinds, each with extra aliases sharing its value, so names like User or TEAMAREA
 * parse to a base member.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.searchdata
{
    public enum OwnerType
    {
        UNKNOWN,
        CONTRIBUTOR,
        PROJECT_AREA,
        TEAM_AREA,
        /// <summary>
        /// Aliases share values, so ToString on such a value may return any of its names.
        /// </summary>
        Unknown = UNKNOWN, Unassigned = UNKNOWN,
        Contributor = CONTRIBUTOR, User = CONTRIBUTOR, USER = CONTRIBUTOR, Requested = CONTRIBUTOR,
        ProjectArea = PROJECT_AREA, PROJECTAREA = PROJECT_AREA,
        TeamArea = TEAM_AREA, TEAMAREA = TEAM_AREA
    }
}
