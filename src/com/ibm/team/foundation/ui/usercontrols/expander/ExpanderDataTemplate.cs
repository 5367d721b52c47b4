/*
 * Wraps an expander and turns its Expanded and Collapsed events into OnExpanderExpanded and
 * OnExpanderCollapsed. These are raised with this control as sender, not the inner expander. The
 * control also holds the grid splitter a host places under it, so event handlers can reach that
 * splitter from the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Interaction logic for ExpanderDataTemplate.xaml
    /// </summary>
    public partial class ExpanderDataTemplate : UserControl
    {
        public ExpanderDataTemplate()
        {
            InitializeComponent();
        }
        public ExpanderDataTemplate(AbstractExpanderItem item)
        {
            InitializeComponent();
            // Only the inner expander's context is set here. FlexiGridExpander uses the
            // parameterless constructor and sets this control's own DataContext instead.
            Section_Expander.DataContext = item;
        }

        private void ExpanderButton_Expanded(object sender, RoutedEventArgs e)
        {
            RaiseOnOnExpanderExpandedEvent(this, e);
        }

        private void ExpanderButton_Collapsed(object sender, RoutedEventArgs e)
        {
            RaiseOnExpanderCollapsedEvent(this, e);
        }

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

        public GridSplitter ExpanderSplitter { get; set; }
    }
}
