/*
 * An expander item that holds one user control to show as its content. The header, the contributed
 * menu items, the expanded state and the placement priority go to the base item. The five shorter
 * constructors all chain back to the full one and fill in what is left out: an empty menu list, an
 * expanded state of true, and a placement priority of -1.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// This class provides options to embed a user control to expander item.
    /// </summary>
    public class FixedContentExpanderItem : AbstractExpanderItem
    {
        #region Private Fields

        private UserControl control;

        #endregion
        #region Constructors

        //Constructor with all options.
        public FixedContentExpanderItem(string headerName,
            List<Control> menuItemsToContribute, UserControl userControlToEmbed,
            bool isExpanded, int placementPriority) :
            base(headerName, menuItemsToContribute, isExpanded, placementPriority)
        {
            // The value is set through the property rather than the field, so a change
            // notification for Control is raised during construction too.
            Control = userControlToEmbed;
        }

        public FixedContentExpanderItem(string headerName, UserControl userControlToEmbed, bool isExpanded,
            int placementPriority)
            : this(headerName, new List<Control>(), userControlToEmbed, isExpanded, placementPriority)
        {
        }

        public FixedContentExpanderItem(string headerName, List<Control> menuItemsToContribute,
            UserControl userControlToEmbed, int placementPriority)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true, placementPriority)
        {
        }

        public FixedContentExpanderItem(string headerName,
            UserControl userControlToEmbed, int placementPriority)
            : this(headerName, userControlToEmbed, true, placementPriority)
        {
        }

        public FixedContentExpanderItem(string headerName, List<Control> menuItemsToContribute,
            UserControl userControlToEmbed)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true, -1)
        {
        }

        /// <summary>
        /// This overload goes to the four-argument one with true and -1. That one then adds a new
        /// empty menu list and calls the full constructor.
        /// </summary>
        public FixedContentExpanderItem(string headerName, UserControl userControlToEmbed)
            : this(headerName, userControlToEmbed, true, -1)
        {
        }

        #endregion

        #region Public Properties

        public UserControl Control
        {
            get
            {
                return control;
            }
            set
            {
                control = value;
                // The notification uses the name "Control" and is raised on every assignment, even
                // when the same control is set again.
                OnPropertyChanged("Control");
            }
        }

        #endregion
    }
}
