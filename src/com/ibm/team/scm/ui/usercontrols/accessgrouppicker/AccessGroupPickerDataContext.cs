/*
 * Holds the picker's bindable state: the criteria of the current search, the selected item, the
 * search input built from the repository, and the list of items shown.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker {
    public class AccessGroupPickerDataContext {
        /// <summary>
        /// Created once and only ever cleared and refilled, so bindings to ItemsToDisplay keep
        /// pointing at the same collection.
        /// </summary>
        WorkerThreadObservableCollection<AccessGroupItem> _ItemsToDisplay = new WorkerThreadObservableCollection<AccessGroupItem>();

        public AccessGroupPickerDataContext(ITeamRepository repository) {
            // The search input starts with the given repository and an empty list of access group
            // details.
            this.SearchInput = new AccessGroupSearchInputData(repository, new List<BasicAccessGroupDetails>(0));
        }

        public AccessGroupSearchCriteria SearchCriteria {
            get;
            set;
        }

        internal bool showRepositoryPicker {
            get;
            private set;
        }

        public AccessGroupItem SelectedAccessGroup {
            get;
            set;
        }

        public WorkerThreadObservableCollection<AccessGroupItem> ItemsToDisplay {
            get { return this._ItemsToDisplay; }
        }

        internal AccessGroupSearchInputData SearchInput {
            get;
            set;
        }

        /// <summary>
        /// Replaces the list contents. An empty result adds the single shared placeholder, so the
        /// list is never empty after a search. For example, 0 groups gives 1 placeholder row, and 3
        /// groups give 3 rows.
        /// </summary>
        internal void PopulateItems(List<AccessGroupItem> accessGroups) {
            this._ItemsToDisplay.Clear();
            if (accessGroups.Count > 0) {
                foreach (var acgroup in accessGroups) {
                    this._ItemsToDisplay.Add(acgroup);
                }
            }
            else {
                this._ItemsToDisplay.Add(AccessGroupPickerConstants.DUMMY_ACCESS_GROUP);
            }
        }
    }
}
