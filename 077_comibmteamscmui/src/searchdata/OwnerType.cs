using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.searchdata
{
    /// <summary>
    /// UNKNOWN comes first, so it is the default value.
    /// </summary>
    public enum OwnerType
    {
        UNKNOWN,
        CONTRIBUTOR,
        PROJECT_AREA,
        TEAM_AREA
    }
}
