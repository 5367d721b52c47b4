// Stand-in for the team repository server, for tests and the example: report folders and reports.
namespace RepositoryServerStub
{
    /// <summary>A report folder: a system root folder (no project area), or a folder of a project area below another.</summary>
    internal sealed class ReportFolderRecord
    {
        public string FolderUUID;
        public string Name;
        public string Description = string.Empty;
        public string ParentUUID;
        public string ProjectAreaId;
        public bool System;
    }

    /// <summary>A report: the query it runs, the report template, its folder and project area.</summary>
    internal sealed class ReportRecord
    {
        public string QueryUUID;
        public string ReportUUID;
        public string Name;
        public string Description = string.Empty;
        public string FolderUUID;
        public string ProjectAreaId;
        public bool IsDefault;
    }
}
