/*
 * Wraps a snapshot for display in a list dialog, exposing its name, its creation date as the
 * snapshot's own string, and the repository URL it came from.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm;
namespace com.ibm.team.scm.ui.searchdata
{
    public class SnapshotListDialogData
    {

        public ScmSnapshot BaselineSet
        {
            get { return this.snapshot; }
        }

        public string DisplayName
        {
            get { return snapshot.Name; }
        }
        public string DateTime
        {
            get
            {
                return snapshot.CreationDate;
            }
        }

        public string RepositoryURL
        {
            get;
            private set;
        }

        /// <summary>
        /// Name and date are read from this snapshot on each access, so a null snapshot makes those
        /// two getters throw.
        /// </summary>
        private readonly ScmSnapshot snapshot;

        public SnapshotListDialogData(ScmSnapshot snapshot, String RepositoryURL)
        {
            this.snapshot = snapshot;
            this.RepositoryURL = RepositoryURL;
        }
    }
}
