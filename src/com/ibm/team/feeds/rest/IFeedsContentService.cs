/*
 * REST contract bound by its attribute to a named repository service; each method returns raw
 * bytes, with overloads for build, work item and team feed content plus one for content from a
 * URL.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.feeds.rest
{
    [RestServiceNameAttribute("com.ibm.team.repository.common.internal.IFeedService")]
    public interface IFeedsContentService
    {
        byte[] getFeedContent(com.ibm.team.feeds.rest.ParmsGetContentForBuildFeed parmsFor);

        byte[] getFeedContent(com.ibm.team.feeds.rest.ParmsGetContentForWorkitemFeed parmsFor);

        byte[] getFeedContent(com.ibm.team.feeds.rest.ParmsGetContentForTeamFeed parmsFor);

        byte[] getContentFromUrl(com.ibm.team.feeds.rest.ParmsGetContentFromUrl parmsFor);
    }
}
