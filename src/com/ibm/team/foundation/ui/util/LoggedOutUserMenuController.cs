/*
 * Keeps a capped, most-recent-first history of inputs for a back menu. BackMenuController holds a
 * list of BackMenuItem entries. Each entry wraps one input, a header and a checked flag that
 * raises PropertyChanged for binding. Adding an input links the new item to the one added before
 * it, and links the oldest remaining item to the newest. The links thus form a ring, which
 * LastInput and OldInputMenuItemHeaderValue follow from the checked item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;


namespace com.ibm.team.foundation.ui.util
{
    public class BackMenuItem<I> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private I m_Input;
        /// <summary>
        /// The item that going back from this one leads to; it is never this item itself.
        /// </summary>
        private BackMenuItem<I> m_OldInputMenuItem;
        private Boolean m_IsChecked;
        private String m_MenuItemHeader;

        public I Input
        {
            get { return m_Input; }
        }

        public BackMenuItem<I> OldInputMenuItem
        {
            get { return m_OldInputMenuItem; }
        }

        public String MenuItemHeader
        {
            get { return m_MenuItemHeader; }
        }

        public bool IsCheckedValue
        {
            get
            {
                return m_IsChecked;
            }
            // The event is raised on every set, even when the value does not change.
            set
            {
                m_IsChecked = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsCheckedValue"));
            }
        }

        public BackMenuItem(I inputToAdd, string header)
        {
            m_Input = inputToAdd;
            IsCheckedValue = false;
            m_MenuItemHeader = header;
            m_OldInputMenuItem = null;
        }

        /// <summary>
        /// Self-links are ignored. This matters when the list holds one item, since that item is
        /// both the newest and the oldest.
        /// </summary>
        public void SetOldInputMenuItem(BackMenuItem<I> input)
        {
            if (input != this)
            {
                m_OldInputMenuItem = input;
            }
        }

        /// <summary>
        /// Calls the stored input's Equals, so the stored input must not be null. AddToBackMenu
        /// rejects null before it creates an item.
        /// </summary>
        public bool InputEquals(I newInput)
        {
            return m_Input.Equals(newInput);
        }

        public string OldInputMenuItemHeaderValue()
        {
            if (m_OldInputMenuItem != null)
            {
                return m_OldInputMenuItem.MenuItemHeader;
            }

            return null;
        }
    }

    public class BackMenuController<I>
    {
        private List<BackMenuItem<I>> backList = new List<BackMenuItem<I>>();
        private int menuCap;

        public BackMenuController(int limit)
        {
            menuCap = limit;
        }

        /// <summary>
        /// An input already in the list only changes which item is checked; its position stays.
        /// Trace with a cap of 3: adding A, B and C gives [C,B,A] with C→B, B→A and A→C. Adding D
        /// inserts it first and drops A, then links B→D and D→C, giving [D,C,B].
        /// </summary>
        public void AddToBackMenu(I input, string header)
        {
            AssertNotNull("View input", input);

            BackMenuItem<I> oldInputMenuItem = null;
            BackMenuItem<I> newInputItem = null;

            if (backList.FindIndex(item => item.InputEquals(input)) < 0)
            {
                BackMenuItem<I> menuItemToAdd = new BackMenuItem<I>(input, header);

                if (backList.Count > 0)
                {
                    oldInputMenuItem = backList.First();
                }

                backList.Insert(0, menuItemToAdd);

                //Bump off the oldest view if we go over the limit
                if (backList.Count > menuCap)
                {
                    // A cap below 1 removes the item just inserted and leaves the list empty.
                    backList.Remove(backList.Last());
                }
                
                if (backList.Count > 0)
                {
                    // The last item is the oldest one remaining. Pointing it at the new item
                    // closes the ring.
                    newInputItem = backList.Last();
                }

                if (newInputItem != null)
                {
                    newInputItem.SetOldInputMenuItem(menuItemToAdd);
                } 

                menuItemToAdd.SetOldInputMenuItem(oldInputMenuItem);
            }

            // Update the Menu Item list and make the correct thing the selected one
            CheckSelectedMenuItem(input);
        }

        /// <summary>
        /// A value-type input is boxed and is never null, so only a reference-type input can fail
        /// this check.
        /// </summary>
        protected static void AssertNotNull(string name, Object arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(name + " must not be null or empty");
            }
        }


        /// <summary>
        /// Afterwards at most one item is checked, because AddToBackMenu never adds an input equal
        /// to one already listed.
        /// </summary>
        public void CheckSelectedMenuItem(I input)
        {
            if (backList != null)
            {
                foreach (BackMenuItem<I> menuItem in backList)
                {
                    menuItem.IsCheckedValue = menuItem.InputEquals(input);
                }
            }
        }

        public BackMenuItem<I> GetCheckedMenuItem()
        {
            foreach (BackMenuItem<I> menuItem in backList)
            {
                if (menuItem.IsCheckedValue)
                {
                    return menuItem;
                }
            }

            return null;
        } 

        // use this method to get the previous items header text.
        public string OldInputMenuItemHeaderValue()
        {
            BackMenuItem<I> resultItem = GetCheckedMenuItem();
            if (resultItem != null)
            {
                return resultItem.OldInputMenuItemHeaderValue();
            }

            return null;
        }

        /// <summary>
        /// Returns default(I) when nothing is checked or when the checked item has no previous
        /// item. From the oldest item it wraps round to the newest.
        /// </summary>
        public I LastInput()
        {
            BackMenuItem<I> resultItem = GetCheckedMenuItem();
            if (resultItem != null &&
                resultItem.OldInputMenuItem != null)
            {
                return resultItem.OldInputMenuItem.Input;
            }
            
            return default(I);
        }

        /// <summary>
        /// Returns a snapshot copy, so callers must fetch it again after AddToBackMenu to see the
        /// change.
        /// </summary>
        public ObservableCollection<BackMenuItem<I>> GetObservableCollection()
        {
            if (backList != null)
            {
                return new ObservableCollection<BackMenuItem<I>>(backList);
            }

            return null;
        }
    }
}
