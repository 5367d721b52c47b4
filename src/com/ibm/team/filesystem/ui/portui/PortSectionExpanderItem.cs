using com.ibm.team.repository.service;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.usercontrols.expander;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.portui
{
    /// <summary>
    /// This is the data object class of the Section Expander control when the explorer has the sectioned layout 
    /// enabled. It groups the sections by extending the <link FixedContentExpanderItem>FixedContentExpanderItem</link> 
    /// class. A new object of this type is created everytime a user deploys the Explorer on organizing items
    /// based on sections 
    /// </summary>	
    public class PortSectionExpanderItem : FixedContentExpanderItem
    {
        /// <summary>
        /// Defaults to false, so the four-argument constructor always hides the filter button.
        /// </summary>
        private bool showFilterButton = false;

        // Visibility of the filter button in the item template
        public Visibility FilterButtonVisible
        {
            // Hidden rather than Collapsed, so the header keeps the button's space and its layout
            // does not shift between sections with and without a filter.
            get
            {
                if (!this.showFilterButton)
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        // Filter Button Handler
        public delegate void FilterClickHandler();
        /// <summary>
        /// May be null; HandleFilterButtonClick then does nothing.
        /// </summary>
        public FilterClickHandler FilterActionHandler { get; private set; }

        // Constructor
        public PortSectionExpanderItem(string headerName,
                                        List<Control> menuItemsToContribute,
                                        UserControl userControlToEmbed,
                                        bool isExpanded,
                                        int placementPriority)
            : this(headerName, menuItemsToContribute, userControlToEmbed, false, null, isExpanded, placementPriority)
        {
        }

        // Constructor
        public PortSectionExpanderItem(string headerName,
                                        List<Control> menuItemsToContribute,
                                        UserControl userControlToEmbed,
                                        bool showFilterButton,
                                        FilterClickHandler filterHandler,
                                        bool isExpanded,
                                        int placementPriority)
            : base(headerName,
                    menuItemsToContribute,
                    userControlToEmbed,
                    isExpanded,
                    placementPriority)
        {
            // Both values are fixed at construction; FilterButtonVisible raises no change
            // notification, so the binding reads it once.
            this.showFilterButton = showFilterButton;
            this.FilterActionHandler = filterHandler;
        }
        
        // Handles FilterButton Click
        public void HandleFilterButtonClick()
        {
            if (this.FilterActionHandler != null)
            {
                this.FilterActionHandler();
            }
            return;
        }
    }

}
