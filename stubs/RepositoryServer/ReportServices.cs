// Stand-in for the team repository server, for tests and the example: the reports service. It holds
// report folders (system root folders and the folders of project areas) and reports, and renames,
// deletes and marks them default when the client asks.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// The report folders and reports of the stand-in and the calls of <c>IReportRestService</c>:
    /// <list type="bullet">
    /// <item><c>getCanSeeReports</c> → boolean: the user is a member of a project or team area</item>
    /// <item><c>getSystemRootFolderDescriptors</c> → FolderDescriptorDTO[]: the root folders</item>
    /// <item><c>getFolderDescriptors(parentUUID, projectAreaUUID)</c> → FolderDescriptorDTO[]</item>
    /// <item><c>getQueryDescriptors(folderUUID, projectAreaUUID)</c> → ReportQueryDescriptorDTO[]</item>
    /// <item><c>postRenameQueryDescriptor</c>, <c>postDeleteQueryDescriptor</c>, <c>postSetDefaultQueryDescriptor</c>,
    /// <c>postRenameFolderDescriptor</c>, <c>postDeleteFolderDescriptor</c> (a folder with reports or folders in it
    /// can't be deleted: 409)</item>
    /// </list>
    /// Unknown ids give a 404 ItemNotFound fault.
    /// </summary>
    public sealed class ReportServices
    {
        public const string ReportService = "com.ibm.team.reports.common.internal.service.IReportRestService";

        private const string ReportDto = "com.ibm.team.reports.dto.";

        private readonly RepositoryData data;
        private readonly List<ReportFolderRecord> folders = new List<ReportFolderRecord>();
        private readonly List<ReportRecord> reports = new List<ReportRecord>();

        internal ReportServices(RepositoryServer server, RepositoryData data, ServiceRegistry registry)
        {
            this.data = data;
            Register(registry);
        }

        #region Data

        /// <summary>Adds a system root folder; returns its id.</summary>
        public string AddRootFolder(string name)
        {
            lock (data.Sync)
            {
                ReportFolderRecord folder = new ReportFolderRecord { FolderUUID = RepositoryData.NewId(), Name = name, System = true };
                folders.Add(folder);
                return folder.FolderUUID;
            }
        }

        /// <summary>Adds a folder of the project area below another folder; returns its id.</summary>
        public string AddFolder(string parentFolderId, string projectAreaId, string name)
        {
            lock (data.Sync)
            {
                RequireFolder(parentFolderId);
                data.RequireArea(projectAreaId);
                ReportFolderRecord folder = new ReportFolderRecord { FolderUUID = RepositoryData.NewId(), Name = name, ParentUUID = parentFolderId, ProjectAreaId = projectAreaId };
                folders.Add(folder);
                return folder.FolderUUID;
            }
        }

        /// <summary>Adds a report of the project area to the folder; returns the id of its query.</summary>
        public string AddReport(string folderId, string projectAreaId, string name, string description = null)
        {
            lock (data.Sync)
            {
                RequireFolder(folderId);
                data.RequireArea(projectAreaId);
                ReportRecord report = new ReportRecord { QueryUUID = RepositoryData.NewId(), ReportUUID = RepositoryData.NewId(), Name = name, Description = description ?? string.Empty, FolderUUID = folderId, ProjectAreaId = projectAreaId };
                reports.Add(report);
                return report.QueryUUID;
            }
        }

        /// <summary>The name of the report with this query id, or null when there is none.</summary>
        public string ReportName(string queryId)
        {
            lock (data.Sync)
            {
                ReportRecord report = reports.FirstOrDefault(r => r.QueryUUID == queryId);
                return report != null ? report.Name : null;
            }
        }

        /// <summary>The query id of the project area's default report, or null.</summary>
        public string DefaultReport(string projectAreaId)
        {
            lock (data.Sync)
            {
                ReportRecord report = reports.FirstOrDefault(r => r.ProjectAreaId == projectAreaId && r.IsDefault);
                return report != null ? report.QueryUUID : null;
            }
        }

        private ReportFolderRecord RequireFolder(string folderId)
        {
            ReportFolderRecord folder = folders.FirstOrDefault(f => f.FolderUUID == folderId);
            if (folder == null)
                throw ServiceFault.ItemNotFound("FolderDescriptor", folderId);
            return folder;
        }

        private ReportRecord RequireReport(string queryId)
        {
            ReportRecord report = reports.FirstOrDefault(r => r.QueryUUID == queryId);
            if (report == null)
                throw ServiceFault.ItemNotFound("ReportQueryDescriptor", queryId);
            return report;
        }

        #endregion

        #region Registration

        private void Register(ServiceRegistry registry)
        {
            registry.Get(ReportService, "canSeeReports", call =>
            {
                lock (data.Sync)
                {
                    bool member = data.ProjectAreas.SelectMany(p => data.TreeOf(p)).Any(a => a.Members.Any(m => m.UserItemId == call.User.ItemId));
                    return ReturnValue.Primitive("boolean", member);
                }
            });

            registry.Get(ReportService, "systemRootFolderDescriptors", call =>
            {
                lock (data.Sync)
                {
                    return ReturnValue.Array(ReportDto + "FolderDescriptorDTO", folders.Where(f => f.System).Select(FolderJson));
                }
            });

            registry.Get(ReportService, "folderDescriptors", call =>
            {
                lock (data.Sync)
                {
                    string parent = call.Require("parentUUID");
                    string projectAreaId = call.Get("projectAreaUUID");
                    RequireFolder(parent);
                    return ReturnValue.Array(ReportDto + "FolderDescriptorDTO", folders
                        .Where(f => f.ParentUUID == parent && (projectAreaId == null || f.ProjectAreaId == projectAreaId))
                        .OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase)
                        .Select(FolderJson));
                }
            });

            registry.Get(ReportService, "queryDescriptors", call =>
            {
                lock (data.Sync)
                {
                    string folderId = call.Require("folderUUID");
                    string projectAreaId = call.Get("projectAreaUUID");
                    RequireFolder(folderId);
                    return ReturnValue.Array(ReportDto + "ReportQueryDescriptorDTO", reports
                        .Where(r => r.FolderUUID == folderId && (projectAreaId == null || r.ProjectAreaId == projectAreaId))
                        .OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase)
                        .Select(r => new JObject(
                            new JProperty("queryUUID", r.QueryUUID),
                            new JProperty("name", r.Name),
                            new JProperty("description", r.Description),
                            new JProperty("shared", true),
                            new JProperty("reportUUID", r.ReportUUID),
                            new JProperty("folderUUID", r.FolderUUID))));
                }
            });

            registry.Post(ReportService, "renameQueryDescriptor", call =>
            {
                lock (data.Sync)
                {
                    RequireReport(call.Require("queryUUID")).Name = call.Require("name");
                    return ReturnValue.Void();
                }
            });

            registry.Post(ReportService, "deleteQueryDescriptor", call =>
            {
                lock (data.Sync)
                {
                    reports.Remove(RequireReport(call.Require("queryUUID")));
                    return ReturnValue.Void();
                }
            });

            registry.Post(ReportService, "setDefaultQueryDescriptor", call =>
            {
                lock (data.Sync)
                {
                    ReportRecord report = RequireReport(call.Require("queryUUID"));
                    foreach (ReportRecord other in reports.Where(r => r.ProjectAreaId == report.ProjectAreaId))
                        other.IsDefault = false;
                    report.IsDefault = true;
                    return ReturnValue.Void();
                }
            });

            registry.Post(ReportService, "renameFolderDescriptor", call =>
            {
                lock (data.Sync)
                {
                    RequireFolder(call.Require("folderUUID")).Name = call.Require("name");
                    return ReturnValue.Void();
                }
            });

            registry.Post(ReportService, "deleteFolderDescriptor", call =>
            {
                lock (data.Sync)
                {
                    ReportFolderRecord folder = RequireFolder(call.Require("folderUUID"));
                    if (folders.Any(f => f.ParentUUID == folder.FolderUUID) || reports.Any(r => r.FolderUUID == folder.FolderUUID))
                        throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The folder " + folder.Name + " is not empty.");
                    folders.Remove(folder);
                    return ReturnValue.Void();
                }
            });
        }

        private static JObject FolderJson(ReportFolderRecord folder)
        {
            JObject json = new JObject(
                new JProperty("folderUUID", folder.FolderUUID),
                new JProperty("name", folder.Name),
                new JProperty("description", folder.Description),
                new JProperty("shared", true),
                new JProperty("system", folder.System));
            if (folder.ParentUUID != null)
                json.Add("parentUUID", folder.ParentUUID);
            if (folder.ProjectAreaId != null)
                json.Add("projectAreaUUID", folder.ProjectAreaId);
            return json;
        }

        #endregion
    }
}
