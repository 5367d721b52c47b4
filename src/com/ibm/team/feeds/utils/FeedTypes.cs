/*
 * Feed kinds that a channel's FeedType can take, with UNKNOWN as the remaining case.
 */
namespace com.ibm.team.feeds.utils
{
    public enum FeedTypes { BUILD, WORKTIEM, TEAM, UNKNOWN };
}
