// Stand-in for the team repository server, for tests and the example: one logged-in session.
using System;

namespace RepositoryServerStub
{
    /// <summary>A session opened by a good login; its id is the JSESSIONID cookie value.</summary>
    internal sealed class SessionRecord
    {
        public string Id;
        public string UserItemId;
        public DateTime Created;
    }
}
