/*
 * Declares one string result for a URI, with an overload that also takes cookie and token strings.
 */
namespace com.ibm.team.process.ui.richhover
{
    public interface ICompactRenderingContentService
    {
        string postCompactRender (string uri);
        string postCompactRender (string uri, string cookie, string oauth_token, string request_token_secret);
    }
}
