/*
 * BuildPropertyItem wraps a BuildPropertyData for display. It masks the value of hidden properties
 * with DEFAULT_HIDDEN_VALUE while keeping the original data in PropertyData.
 * BuildPropertyViewObject.UpdateData sorts incoming property data by name, keeps only entries
 * whose GenericEditAllowed is true, and wraps each one. It then replaces the whole list in one
 * assignment so a single PropertyChanged announces the change. getCopyStrings turns a selection of
 * items into plain text for copying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
    public class BuildPropertyItem : INotifyPropertyChanged
    {
        private string name;
        private string value;
        private string description;
        private bool hidden;
        /// <summary>
        /// Has no public setter and changes only through UpdateBuildPropertyData; it is the only
        /// place the real value of a hidden property remains.
        /// </summary>
        private BuildPropertyData bpData;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }

        public bool Hidden
        {
            get { return hidden; }
            set
            {
                hidden = value;
                OnPropertyChanged("Hidden");
            }
        }

        public BuildPropertyData PropertyData
        {
            get { return bpData; }
        }

        public BuildPropertyItem(BuildPropertyData bpData)
        {
            // Construction and refresh share one path; bpData must be non-null.
            UpdateBuildPropertyData(bpData);
        }

        public void UpdateBuildPropertyData(BuildPropertyData bpData)
        {
            this.bpData = bpData;
            this.Name = bpData.Name;
            // For a hidden property, the displayed Value is the placeholder and the real value
            // stays only in PropertyData. Each setter here fires its own notification, so one
            // update raises Name, Value, Description and Hidden in turn.
            if (bpData.Hidden)
            {
            this.Value = BuildPropertyData.DEFAULT_HIDDEN_VALUE;
            }
            else
            {
                this.Value = bpData.Value;
            }

            this.Description = bpData.Description;
            this.Hidden = bpData.Hidden;
            
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class BuildPropertyViewObject : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain List, so adding or removing items in place is not announced; only assigning a
        /// new list through the property notifies the view.
        /// </summary>
        private List<BuildPropertyItem> _buildpropertyItemList;

        public List<BuildPropertyItem> BuildPropertyItemList
        {
            get { return _buildpropertyItemList; }
            set
            {
                _buildpropertyItemList = value;
                OnPropertyChanged("BuildPropertyItemList");
            }
        }

        public BuildPropertyViewObject()
        {
            _buildpropertyItemList = new List<BuildPropertyItem>();
        }
        public void UpdateData(List<BuildPropertyData> buildPropertyDataList)
        {
            List<BuildPropertyItem> bpItems = new List<BuildPropertyItem>();
            // Sorts the caller's list in place, so the caller sees the new order too.
            buildPropertyDataList.Sort(new PropertyDataSorter());
            foreach (BuildPropertyData bprop in buildPropertyDataList)
            {
                // Only an explicit true passes; null and false are both skipped. For example,
                // entries with true, null and false yield one item.
                if (bprop.GenericEditAllowed.GetValueOrDefault() && bprop.GenericEditAllowed.HasValue)
                {
                    BuildPropertyItem bpitem = new BuildPropertyItem(bprop);
                    bpItems.Add(bpitem);
                }
            }
            this.BuildPropertyItemList = bpItems;
        }

        /// <summary>
        /// A null selection gives an empty string, and so does an empty selection, by falling
        /// through the loop. One item gives "Name Value Description" with no delimiter. Several
        /// items are each followed by BuildUtil.getTextDelimiter(), the last one included. Every
        /// entry must be a BuildPropertyItem, since the as cast yields null otherwise and the
        /// member access throws. Hidden properties copy their masked value.
        /// </summary>
        public static string getCopyStrings(IList selectedItems)
        {
            if (selectedItems == null)
            {
                return string.Empty;
            }

            string copyText = string.Empty;
            if (selectedItems.Count == 1)
            {
                BuildPropertyItem item = selectedItems[0] as BuildPropertyItem;
                copyText = copyText + item.Name + " " + item.Value + " " + item.Description;

            }
            else
            {
                foreach (object obj in selectedItems)
                {
                    BuildPropertyItem entry = obj as BuildPropertyItem;
                    copyText = copyText + entry.Name + " " + entry.Value + " " + entry.Description + BuildUtil.getTextDelimiter();
                }
            }
            return copyText;
        }
        #region INotifyPropertyChanged

        protected event PropertyChangedEventHandler PropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }

            remove
            {
                this.PropertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
    /** Sorts the property data's name **/
    internal class PropertyDataSorter : IComparer<BuildPropertyData>
    {
        public int Compare(BuildPropertyData x, BuildPropertyData y)
        {
            // Null or empty names sort after all named properties, and two unnamed ones compare
            // equal. For example, {"b", null, "a"} sorts to "a", "b", null.
            if (string.IsNullOrEmpty(x.Name)) //public builds keep some props null and build type custom
            {
                return string.IsNullOrEmpty(y.Name) ? 0 : 1;
            }
            if (string.IsNullOrEmpty(y.Name))
            {
                return -1;
            }
            return x.Name.CompareTo(y.Name);
        }
    }
}
