// Stand-in for the team repository server, for tests and the example: one file or folder it holds,
// with every state it had.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>
    /// A versionable (file, folder or symbolic link) of a component, with every state it has had.
    /// A state is immutable: a change to the name, the parent or the content makes a new one.
    /// </summary>
    internal sealed class ScmVersionableRecord
    {
        public const string File = "file";
        public const string Folder = "folder";

        public string ItemId;
        public string ComponentId;

        /// <summary><see cref="File"/> or <see cref="Folder"/>.</summary>
        public string Kind;

        public readonly Dictionary<string, ScmVersionableState> States = new Dictionary<string, ScmVersionableState>(StringComparer.Ordinal);
    }

    /// <summary>One state of a versionable: its name, its parent folder and (for a file) its content.</summary>
    internal sealed class ScmVersionableState
    {
        public string ItemId;
        public string StateId;
        public string Name;
        public string ParentId;
        public byte[] Content;
        public string ContentHash;
        public DateTime Modified;

        /// <summary>The state this one was made from (null for the first one).</summary>
        public string PredecessorId;
    }
}
