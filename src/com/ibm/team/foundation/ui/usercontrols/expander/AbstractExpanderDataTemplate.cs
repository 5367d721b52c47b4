using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Base of the controls that show one section of an <see cref="AbstractGridExpander"/>: an
    /// expander whose expand and collapse are passed on to the grid, which sizes the section's row.
    /// </summary>
    public abstract class AbstractExpanderDataTemplate : UserControl
    {
        /// <summary>
        /// The expander of the section.
        /// </summary>
        public abstract Expander SectionExpander { get; }

        #region Expanded Events
        public event EventHandler OnExpanderCollapsed;
        public void RaiseOnExpanderCollapsedEvent(object sender, RoutedEventArgs e)
        {
            if (OnExpanderCollapsed != null)
            {
                OnExpanderCollapsed(sender, e);
            }
        }
        public event EventHandler OnExpanderExpanded;
        public void RaiseOnOnExpanderExpandedEvent(object sender, RoutedEventArgs e)
        {
            if (OnExpanderExpanded != null)
            {
                OnExpanderExpanded(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Set by the owning grid so expand and collapse handlers can enable or disable the divider
        /// below this section.
        /// </summary>
        public GridSplitter ExpanderSplitter { get; set; }
    }
}
