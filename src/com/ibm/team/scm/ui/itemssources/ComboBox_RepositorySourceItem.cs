/*
 * Holds one entry of the repository source combo box: a display name paired with its team
 * repository. Both values are set once in the constructor and only read afterwards.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.repository.service.rest;
using System.Windows;

namespace com.ibm.team.scm.ui.itemssources {
    /// <summary>
    /// Item object for the RepositorySource Combo box
    /// </summary>
    public class ComboBox_RepositorySourceItem {
        /// <summary>
        /// The text shown for this entry; it is stored as given, with no check for null or empty.
        /// </summary>
        private string name;
        private ITeamRepository handle;
        /// <summary>
        /// The handle is kept as passed, so callers get back the same repository object they
        /// supplied.
        /// </summary>
        public ComboBox_RepositorySourceItem(string name, ITeamRepository handle) {
            this.name = name;
            this.handle = handle;
        }
        /// <summary>
        /// name of the IRepository
        /// </summary>
        public string Name {
            get {
                return name;
            }
        }
        public ITeamRepository Handle {
            get {
                return handle;
            }
        }

    }
}
