/*
 * Holds the details of one flow target: the repository ID and, when the repository can be looked
 * up, its URL, along with the target workspace ID. Callers set the project area, precondition and
 * error fields after construction. Callers also append outgoing change sets to a list and read
 * that list back. Key joins the URL and the workspace ID to identify the target.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;

#endregion

namespace com.ibm.team.filesystem.ui.util
{
    public class FlowTargetData
    {
        /// <summary>
        /// Type identifier strings for team areas and project areas; nothing in this class reads
        /// them.
        /// </summary>
        public const String TEAM_AREA = "com.ibm.team.process.TeamArea";
        public const string PROJECT_AREA = "com.ibm.team.process.ProjectArea";

        public string RepositoryURL { get; private set; }
        public string RepositoryID { get; private set; }
        public string TargetWorkspaceID { get; private set; }
        public string PreCondtionXML { get; set; }
        public string ProjectAreaId { get; set; }
        public string ProjectAreaName { get; set; }
        public bool ProcessError { get; set; }
        //Is the target a stream
        public bool IsStream { get; set; }

        private readonly List<PCTreeItem> outgoingChangesets;

        public FlowTargetData(string repositoryId, string targetWorkspace)
        {

            RepositoryID = repositoryId;
            // The URL is filled in only when the default repository client knows this ID;
            // otherwise RepositoryURL stays null.
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(repositoryId);
            if (null != repo)
            {
                RepositoryURL = repo.ConnectionInfo.RepositoryURI;
            }
            TargetWorkspaceID = targetWorkspace;
            // GetChangeSets returns this same list object, so items added to the returned
            // reference show up in later calls too.
            outgoingChangesets = new List<PCTreeItem>(1);
            IsStream = false;
        }


        /// <summary>
        /// Gets a list of connected change sets
        /// </summary>
        /// <returns></returns>
        public List<PCTreeItem> GetChangeSets()
        {
            return outgoingChangesets;
        }

        /// <summary>
        /// Adds a connected change set to a list of change sets
        /// </summary>
        /// <param name="changeSet"></param>
        public void AddChangeSet(PCTreeItem changeSet)
        {
            outgoingChangesets.Add(changeSet);
        }

        public String Key
        {
            get
            {
                // C# treats a null operand as empty in string concatenation, so an unresolved
                // repository gives just the workspace ID; a URL of "repoA" and a workspace of
                // "ws1" give "repoAws1".
                return RepositoryURL + TargetWorkspaceID;
            }
        }




    }
}
