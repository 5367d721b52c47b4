using System;
using System.Windows;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /** This class represents the search result that is displayed. Every NAme of each matched item will be represented as  a AccessGroupItem entry in the search result.*/
    public class AccessGroupItem
    {
        /** AccessGroup name that has been matched by the search job*/
        private BasicAccessGroupDetails _accessGroup;

        /** Is this AccessGroup checked/selected by the user */
        private bool _isSelected;

        /** The icon to be rendered for this access group */
        private string _iconName;

        /** Creates an unselected item for the given access group */
        public AccessGroupItem(BasicAccessGroupDetails accessGroup)
        {
            this._accessGroup = accessGroup;
            this._isSelected = false;
        }

        /** A delegate for property change notification.*/
        public event PropertyChangedEventHandler PropertyChanged;

        /** Name of the access group that was matched by the search job*/
        public String Name
        {
            get { return this._accessGroup.Name; }
        }

        /** Is this AccessGroup checked/selected by the user */
        public Boolean IsSelected
        {
            get { return this._isSelected; }
            set
            {
                // Notifies only on an actual change, avoiding redundant binding updates.
                if (value != this._isSelected)
                {
                    this._isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /** The name of the icon to be used when displaying this search result item */
        public String Icon
        {
            set
            {
                this._iconName = value;
            }

            get
            {

                return this._iconName;
            }
        }

        /** returns the access group contained in this Item*/
        public BasicAccessGroupDetails AccessGroup
        {
            get { return this._accessGroup; }
        }

        /** Returns whether this Name starts with the given search text*/
        public Boolean NameContainsText(String text)
        {
            // Despite the name, this is a case-insensitive prefix test after removing wildcards;
            // "de*v" becomes "dev", and all-wildcard text matches every name.
            text = text.Replace("?", string.Empty).Replace("*", string.Empty);
            return this._accessGroup.Name.ToLower().StartsWith(text.ToLower());
        }

        /* Notifies PropertyChange listeners
         * @param The name of the property that has changed
         */
        protected virtual void OnPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }


}
