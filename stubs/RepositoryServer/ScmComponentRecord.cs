// Stand-in for the team repository server, for tests and the example: one source-control component it holds.
using System;

namespace RepositoryServerStub
{
    /// <summary>
    /// A component: a named tree of files and folders below its root folder, owned by a
    /// contributor or a process area. Its content lives in the configurations of the workspaces
    /// and streams that hold it.
    /// </summary>
    internal sealed class ScmComponentRecord
    {
        public string ItemId;
        public string StateId;
        public DateTime Modified;
        public string Name;

        /// <summary>The item id of the owner: a contributor, a project area or a team area.</summary>
        public string OwnerItemId;

        /// <summary>"contributor", "projectArea" or "teamArea".</summary>
        public string OwnerType;

        /// <summary>The versionable id of the root folder (it has no name and no parent).</summary>
        public string RootFolderId;

        /// <summary>The number the next baseline of the component gets.</summary>
        public int NextBaselineNumber = 1;
    }
}
