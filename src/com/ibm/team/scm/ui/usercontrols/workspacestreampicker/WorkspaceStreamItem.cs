/*
 * Wraps one workspace or stream detail record as a selectable picker entry with a display name, an
 * icon name, a selection flag and a name filter test. Only IsSelected raises PropertyChanged, so a
 * bound view sees selection changes at once. An Icon change shows up only when the view next reads
 * the property.
 */
using System;
using com.ibm.team.scm.common;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    public class WorkspaceStreamItem : INotifyPropertyChanged
    {
        #region Fields

        BasicWorkspaceDetails _workspace;
        bool _isSelected;
        string _iconName;
        string _ownerName;

        #endregion

        #region Constructor

        /// <summary>
        /// Passing no owner makes Name return the plain workspace name.
        /// </summary>
        public WorkspaceStreamItem(BasicWorkspaceDetails workspace) : this(workspace, null) { }

        /// <summary>
        /// Items start unselected; Name treats a null or empty ownerName as no owner.
        /// </summary>
        public WorkspaceStreamItem(BasicWorkspaceDetails workspace, string ownerName)
        {
            _workspace = workspace;
            _isSelected = false;
            _ownerName = ownerName;
        }        

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                if (String.IsNullOrEmpty(_ownerName))
                {
                    return _workspace.Name;
                }
                
                // For example, a workspace named "Build" with owner "team" is shown as "Build
                // [team]".
                return String.Format("{0} [{1}]", _workspace.Name, _ownerName);
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // The event fires only on a real change, so setting the same value twice raises it
                // just once.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public string Icon
        {
            get
            {
                return _iconName;
            }

            set
            {
                _iconName = value;
            }
        }

        public BasicWorkspaceDetails Workspace
        {
            get
            {
                return _workspace;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Every ? and * is removed wherever it appears, and then a case-insensitive prefix test
        /// runs on the workspace name only. For example, "de*" becomes "de", which matches
        /// "Development" but not "Code". An empty or all-wildcard filter matches every name.
        /// </summary>
        public bool NameContainsText(String text)
        {
            // A hack to support * wildcard
            text = text.Replace("?", String.Empty).Replace("*", String.Empty);
            return _workspace.Name.ToLower().StartsWith(text.ToLower());
        }

        public bool OwnerContainsText(String text)
        {
            return false;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
