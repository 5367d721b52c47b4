// Stand-in for the team repository server, for tests and the example: one user account it holds.
using System;

namespace RepositoryServerStub
{
    /// <summary>A user account of the stand-in: the contributor item plus its password.</summary>
    internal sealed class UserRecord
    {
        public string ItemId;
        public string StateId;
        public DateTime Modified;
        public string UserId;
        public string Password;
        public string Name;
        public string EmailAddress;
        public bool Archived;
    }
}
