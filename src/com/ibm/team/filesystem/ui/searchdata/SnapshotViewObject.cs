/*
 * Carries one snapshot search result: the snapshot's value DTO, the workspace wrapper it belongs
 * to and the repository URL it came from. The search-result members return fixed values, a Normal
 * font and the Snapshot object type. DTO and ParentDTO can be replaced after construction; the URL
 * cannot.
 */
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.filesystem.ui.searchui;
using System.Windows.Controls;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using System.Windows;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.process.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class SnapshotViewObject : ISearchResultObject
    {
        private com.ibm.team.repository.dtos.Value dto;
        private string repoURL;
        private WorkspaceWrapper parentDTO;

        public SnapshotViewObject(com.ibm.team.repository.dtos.Value dto, WorkspaceWrapper parentDTO, string repoURL)
        {
            this.dto = dto;
            this.repoURL = repoURL;
            this.parentDTO = parentDTO;
        }

        #region ISearchResultObject Members

		public string FontStyle
		{
			get { return "Normal"; }
		}

        public com.ibm.team.repository.dtos.Value DTO
        {
            get { return dto; }
            set { dto = value; }
        }

        public WorkspaceWrapper ParentDTO
        {
            get { return parentDTO; }
            set { parentDTO = value; }
        }

        public string RepositoryURL
        {
            get { return repoURL; }
        }

        public string ObjectType
        {
            get { return "Snapshot"; }
        }
        #endregion

        /// <summary>
        /// The constructor does not fill Name or DateCreated from the DTO. They stay null and zero
        /// until they are assigned.
        /// </summary>
        public string Name { get; set; }

        public long DateCreated { get; set; }
    }
}
