/*
 * Holds the data a picker displays. PickerItem pairs a display name and icon with an opaque
 * handle, reports IsSelected changes, and decides through Match whether it fits a search text.
 * PickerDataContext keeps the full item list beside the collection actually shown, plus the
 * current criteria and selection; PopulateItems replaces only the shown collection's contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace com.ibm.team.foundation.ui.usercontrols.picker
{
    /// <summary>
    ///     The class PickerItem defines the data to be visualized in the picker control UI. Primarily the user can display icon and string representation of the object.
    /// </summary>
    ///     
    public class PickerItem : INotifyPropertyChanged
    {
        private bool isSelected; // Temporary data. Do not persist.
        public PickerItem(string name, BitmapImage icon, object handle)
        {
            this.Handle = handle;
            this.Name = name;
            this.isSelected = false;
            this.Icon = icon;
        }
        public string Name { get; private set; }
        public BitmapImage Icon { get; set; }
        public object Handle { get; private set; }

        /// <summary>
        /// The setter notifies only when the value really changes, so setting the same value raises
        /// no event.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (value != this.isSelected)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The first search token may match the start of any name word, but each later token must
        /// prefix the very next word. For the name "Sprint Backlog Items", "spr back" and "back"
        /// match, while "spr items" fails because "backlog" breaks the run. An empty text splits
        /// into one empty token, which prefixes any word, so it matches every item.
        /// </summary>
        public virtual bool Match(string text)
        {
            // Wildcard characters are dropped, not interpreted, so "sp*" searches like "sp".
            text = text.Replace("?", string.Empty).Replace("*", string.Empty);
            char[] seperator = { '\t', ' ', '/' };
            string[] searchStr = text.Split(seperator);
            // Only the name is lowercased here; each search token is lowercased when compared.
            string[] itemStr = Name.ToLower().Split(seperator);
            bool match = false;
            if (itemStr.Length > 0)
            {
                int i = 0;
                foreach (string str in itemStr)
                {
                    if (str.Trim().StartsWith(searchStr[i].ToLower()))
                    {
                        if (i == 0)
                        {
                            match = true;
                        }
                        i++;
                        if (i == searchStr.Length)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Once a run has started, any name word that fails the next token ends the
                        // match.
                        if (match)
                        {
                            match = false;
                            break;
                        }
                    }
                }

                // The name ran out before every search token found a word, so the item does not
                // match.
                if (i < searchStr.Length)
                {
                    return false;
                }
            }

            return match;
        }

        #region Property change notification

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    ///     The class PickerDataContext is a container to keep list of PickerItem objects and SearchCriteria
    /// </summary>
    public class PickerDataContext
    {
        /// <summary>
        /// Returned as the same instance by ItemsToDisplay, so bindings stay attached while
        /// PopulateItems swaps its contents.
        /// </summary>
        private WorkerThreadObservableCollection<PickerItem> filteredItemsToDisplay = new WorkerThreadObservableCollection<PickerItem>();
        /// <summary>
        /// The unfiltered source list that the picker copies into its search input; filtering never
        /// changes it.
        /// </summary>
        internal List<PickerItem> PickerItems = new List<PickerItem>();

        public PickerDataContext()
        {

        }

        /// <summary>
        /// Copies the items into the full list and shows all of them until a search narrows the
        /// view.
        /// </summary>
        public PickerDataContext(List<PickerItem> pickerItems)
        {
            PickerItems.AddRange(pickerItems);
            PopulateItems(pickerItems);
        }

        public PickerParmsSearchCriteria SearchCriteria { get; set; }

        public PickerItem SelectedItem { get; set; }

        public WorkerThreadObservableCollection<PickerItem> ItemsToDisplay
        {
            get { return filteredItemsToDisplay; }
        }

        /// <summary>
        /// Clears first, so the shown collection holds exactly the given items in their given
        /// order.
        /// </summary>
        internal void PopulateItems(List<PickerItem> items)
        {
            filteredItemsToDisplay.Clear();

            foreach (PickerItem pickerItem in items)
            {
                filteredItemsToDisplay.Add(pickerItem);
            }
        }
    }
}
