/*
 * Declares two boolean checks on URI strings: one compares two, one tests one.
 */
namespace com.ibm.team.process.ui.web
{
    public interface IUriMatcher
    {
        bool UriMatches(string displayedUrl, string currentUri);

        bool HasMyKey(string uri);
    }
}
