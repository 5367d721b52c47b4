/*
 * Filter modes for team artifacts: all, only my teams, or a custom selection.
 */
namespace com.ibm.team.process.client
{
    public enum TAFilterType
    {
        ALL = 0,
        MYTEAM = 1,
        CUSTOM = 2,
    }
}
