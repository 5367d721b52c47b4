/*
 * Holds one row of the locks search results: display strings for file, component, owner and
 * stream, plus the LockWrapper for the lock and the repository URL it came from. Only Owner raises
 * PropertyChanged; the other setters and updateLockWrapper change values silently, so bound views
 * see those changes only when they refresh.
 */
using System;
using System.ComponentModel;

using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.common.transport;
using com.ibm.team.filesystem.common.wrappers;

using ibmscm = com.ibm.team.scm.common;
using changeset = com.ibm.team.scm.common;
using compare = com.ibm.team.scm.common;
using itemhistory = com.ibm.team.scm.common;
using versioncompare = com.ibm.team.scm.common;
using workspace = com.ibm.team.scm.client;
using component = com.ibm.team.scm.client;
using client = com.ibm.team.scm.client;

using common = com.ibm.team.scm.common;
using repoutil = com.ibm.team.repository.common.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.searchdata
{
    public class LocksViewObject : ISearchResultObject, INotifyPropertyChanged
    {
        readonly private String repoURL;
        com.ibm.team.repository.dtos.Value dto;
        String owner;

        public LockWrapper Wrapper { get; private set; }

        public LocksViewObject(LockWrapper wrapper, String repoURL) 
        {
            // The wrapper may be null, for example when a cached lock's stream has no known
            // repository.
            Wrapper = wrapper;
            this.repoURL = repoURL;
            dto = null;
        }

        public String FontStyle { get { return "Normal"; } }

        /// <summary>
        /// The setter stores into dto, but the getter always returns null.
        /// </summary>
        public com.ibm.team.repository.dtos.Value DTO { get { return null; } set { this.dto = value; } }

        public String RepositoryURL { get { return this.repoURL; } }

        public String ObjectType { get { return "Locks"; } }

        public String Component { get; set; }

        public String Owner { 
            get { return owner; }
            set
            {
                // String != compares contents, so setting an equal value raises no event.
                if (value != this.owner)
                {
                    owner = value;
                    OnPropertyChanged("Owner");
                }
            }
        }

        public String Name { get; set; }

        public String Stream { get; set; }

        /// <summary>
        /// Replaces the wrapper without raising PropertyChanged.
        /// </summary>
        public void updateLockWrapper(LockWrapper wrapper)
        {
            Wrapper = wrapper;
        }

        #region INotifyPropertyChanged

        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Explicit interface implementation: outside code subscribes through an
        /// INotifyPropertyChanged reference, and all handlers go to the protected event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(String propertyName)
        {
            // The null check covers the case where no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
