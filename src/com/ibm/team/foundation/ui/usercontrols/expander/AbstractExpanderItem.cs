using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Base class for a section of the expander component.
    /// </summary>
    public class AbstractExpanderItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Label of the section of the dynamic expander component.
        /// </summary>
        private string name;
        /// <summary>
        /// List of context menu items in the header of the dynamic 
        /// expander component.
        /// </summary>
        private List<Control> menuItems;
        /// <summary>
        /// Indicates whether the section is expanded or collapsed.
        /// </summary>
        private bool expanded;
        /// <summary>
        /// Indicates whether the section is visible in the expander component.
        /// </summary>
        private bool sectionVisible;
        /// <summary>
        /// Priority of the section inside the dynamic expander component.
        /// </summary>
        private int priority;
        /// <summary>
        /// Visibility of the context menu inside the header of the expander component.
        /// </summary>
        private Visibility menuVisible;

        /// <summary>
        /// The style object is replaced only here. Subclasses change its members in place, so they
        /// must raise "ExpanderStyle" themselves.
        /// </summary>
        public ExpanderItemStyle ExpanderStyle { get; private set; } 

        /// <summary>
        /// Constructs an instance of <code>AbstractExpanderItem</code> section.
        /// </summary>
        /// <param name="headerName">Label of the section.</param>
        /// <param name="menuItemsToContribute">Context Menu items.</param>
        /// <param name="isExpanded">Whether to expand or collapse the section for initial state.</param>
        /// <param name="placementPriority">Priority of the section.</param>
        public AbstractExpanderItem(string headerName, List<Control> menuItemsToContribute, 
            bool isExpanded, int placementPriority)
        {
            Name = headerName;
            //take out items that are neither menu items nor separators.
            if (menuItemsToContribute != null)
            {
                // The entries to drop are gathered first, because removing from a list while
                // enumerating it throws InvalidOperationException.
                List<Control> seperatorList = new List<Control>();
                foreach (Control item in menuItemsToContribute)
                {
                    if (!(item is MenuItem) && !(item is Separator))
                    {
                        seperatorList.Add(item);
                    }
                }
                foreach (Control control in seperatorList)
                {
                    // This changes the caller's list in place, so the caller sees the filtered
                    // list afterwards.
                    menuItemsToContribute.Remove(control);
                }
            }
            
            // A null list is stored as null, so MenuItems can be null.
            MenuItems = menuItemsToContribute;

            // Expanded is not virtual. The base setter runs here even for subclasses that hide it
            // with "new", so subclass side effects do not run during construction.
            Expanded = isExpanded;
            Priority = placementPriority;
            // Hidden keeps the header's layout space, unlike Collapsed. A section with no menu
            // entries keeps the same header width.
            if (menuItemsToContribute != null && menuItemsToContribute.Count > 0)
            {
                MenuVisible = Visibility.Visible;
            }
            else 
                MenuVisible = Visibility.Hidden;
            this.ExpanderStyle = new ExpanderItemStyle();
        }

        /// <summary>
        /// Property which gets/sets the state of section as either 
        /// expanded(true) or collapsed(false)
        /// </summary>
        public bool Expanded
        {
            get { return this.expanded; }
            set
            {
                this.expanded = value;
                OnPropertyChanged("Expanded");
            }
        }

        /// <summary>
        /// Property to get/set the priority of the expander item section.
        /// </summary>
        public int Priority
        {
            get { return this.priority; }
            set
            {
                this.priority = value;
                OnPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// Property which gets/sets the label of the section.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Setting FontStyle raises no notification. Whoever changes it must raise PropertyChanged
        /// for "ExpanderStyle".
        /// </summary>
        public class ExpanderItemStyle
        {
            public System.Windows.FontStyle FontStyle { get { return this.fontStyle; } set { this.fontStyle = value; } }
            private System.Windows.FontStyle fontStyle = System.Windows.FontStyles.Normal;
        }

        /// <summary>
        /// Property which gets/sets the visibility of the section.
        /// </summary>
        public bool SectionVisible
        {
            // SectionVisible is not set by the constructor, so sections start with it false.
            get { return this.sectionVisible; }
            set
            {
                this.sectionVisible = value;
                OnPropertyChanged("SectionVisible");
            }
        }

        /// <summary>
        /// Menu visible flag.
        /// </summary>
        public Visibility MenuVisible
        {
            get { return this.menuVisible; }
            set
            {
                this.menuVisible = value;
                OnPropertyChanged("MenuVisible");
            }
        }

        /// <summary>
        /// Property to get or set the context menu items.
        /// </summary>
        public List<Control> MenuItems
        {
            get { return this.menuItems; }
            set
            {
                this.menuItems = value;
                OnPropertyChanged("MenuItems");
            }
        }

        /// <summary>
        /// Property changed event.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Outside code can subscribe only through the interface; only subclasses raise the
        /// protected event.
        /// </summary>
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

        /// <summary>
        /// Notify whenever a property is modified.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
