/*
 * Holds one report's name, owning project area, query and report ids and repository URL, and turns
 * them into a favorites record and a browser address. GetWrapperData packs these fields into a
 * WrapperData for the base wrapper machinery. WebURI builds the address from the repository URL,
 * the escaped PaName, QueryUUID and Name. PaName is not set by the constructor, so it stays null
 * until assigned, which leaves the project segment of WebURI empty.
 */
using com.ibm.team.foundation.core.wrappers;
using System;

namespace com.ibm.team.reports.client.wrappers
{
    /// <summary>
    /// A wrapper for a report header
    /// </summary>
    public class ReportWrapper : Wrapper {

        public const String TYPEID="rtcreport";
        /// <summary>
        /// The url for report queries
        /// </summary>
        private const String REPORT_URI_FRG = "web/projects/{1}#action=com.ibm.team.reports.viewQuery&queryUUID={2}&name={3}";
        /// <summary>
        /// For repository URLs already ending in "/": {0} repository URL, {1} escaped project area
        /// name, {2} query UUID, {3} report name.
        /// </summary>
        private const String REPORT_URI1 = "{0}web/projects/{1}#action=com.ibm.team.reports.viewQuery&queryUUID={2}&name={3}";
        /// <summary>
        /// Same pattern with a "/" after {0}, so "x" and "x/" both yield "x/web/projects/...".
        /// </summary>
        private const String REPORT_URI2 = "{0}/web/projects/{1}#action=com.ibm.team.reports.viewQuery&queryUUID={2}&name={3}";
        private readonly String repoURL;

        /// <summary>
        /// the owning project area UUID
        /// </summary>
        public String ProjectAreaUUID { get; private set; }
        public String QueryUUID {get; private set;}
        public String ReportUUID { get; private set; }
        public String Name { get; set; }
        public String PaName { get; set; }

        /// <summary>
        /// Create the Report Wrapper
        /// </summary>
        public ReportWrapper(String repoURL, String name, String projectAreaUUID, 
            String queryUUID, String reportUUID) {
            this.repoURL = repoURL;
            this.Name = name;
            this.ProjectAreaUUID = projectAreaUUID;
            this.QueryUUID = queryUUID;
            this.ReportUUID = reportUUID;
            this.SupportsFavorites = true;
        }

        public override WrapperData GetWrapperData()
        {
            WrapperData result = new WrapperData() {
                RepoURL = RepositoryURL,
                Name =Name,
                TypeId = TYPEID,
                OwiningPA = ProjectAreaUUID,
                
            };
            // The item id is built from both the report UUID and the query UUID, not from either
            // one alone.
            result.ItemId = WrapperData.CombineIds(ReportUUID, QueryUUID);

            return result;
        }
        /// <summary>
        /// The url of the repository 
        /// </summary>
        public override String RepositoryURL {
            get { return this.repoURL; }
        }

        /// <summary>
        /// The url of the report
        /// </summary>
        public String WebURI {
            get { 
                
                if (repoURL.EndsWith("/")) {
                    return String.Format(REPORT_URI1, repoURL, 
                    GetEncodedString(PaName), QueryUUID, Name);
                } else {
                    return String.Format(REPORT_URI2, repoURL, 
                    GetEncodedString(PaName), QueryUUID, Name);
                }
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged because Uri.EscapeDataString throws on null;
        /// otherwise "My Project" becomes "My%20Project".
        /// </summary>
        private static string GetEncodedString(string stringToEscape)
        {
            return String.IsNullOrEmpty(stringToEscape) ? stringToEscape : Uri.EscapeDataString(stringToEscape);
        }
    }
}
