/*
 * Plain carrier that bundles a repository URL, a workspace ID, the IDs of the selected change sets
 * and a gap-filling report list. All of these are given to the constructor and can be set
 * afterwards. The list and the report are stored as passed.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.rich.rest.dto;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.util
{
    public class GapFillingReport
    {
        public string RepoURL { get; set; }
        public string WorkspaceID { get; set; }
        public List<string> SelectedChangeSetIds { get; set; }
        public ScmGapFillingChangeSetsReportList GapFillingReportList { get; set; }
        
        public GapFillingReport(string repoURL, string workspaceId, List<string> selectedChangeSetIds, 
            ScmGapFillingChangeSetsReportList gapFillingReportList)
        {
            RepoURL = repoURL;
            WorkspaceID = workspaceId;
            SelectedChangeSetIds = selectedChangeSetIds;
            GapFillingReportList = gapFillingReportList;
        }
    }
}
