using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.feeds.rest
{
    /// <summary>
    /// Asks for the content of a feed at any URL (a repository's feed service or an external feed). The feed proxy requests the URL in the first (and only)
    /// field as it is, so it holds the whole URL, query string included.
    /// </summary>
    public class ParmsGetContentFromUrl : IParameterWrapper
    {
        public String url;
    }
}
