/*
 * Code-behind for a section expander data template. It hands the template's named expander to its
 * base class and forwards the expander's expand and collapse events through the base raise
 * methods, with the template as sender. It also routes a filter toggle click to the
 * PortSectionExpanderItem bound as that button's data context.
 */
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.usercontrols.expander;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.filesystem.ui.portui
{

    /// <summary>
    /// Interaction logic for PortSectionDataTemplate.xaml
    /// </summary>
    public partial class PortSectionDataTemplate : AbstractExpanderDataTemplate
    {
        public PortSectionDataTemplate()
        {
            // Loads the XAML; Section_Expander stays null until this has run.
            this.InitializeComponent();
        }

        public override Expander SectionExpander
        {
            get
            {
                return this.Section_Expander;
            }
        }

        private void ExpanderButton_Expanded(object sender, RoutedEventArgs e)
        {
            this.RaiseOnOnExpanderExpandedEvent(this, e);
        }

        private void ExpanderButton_Collapsed(object sender, RoutedEventArgs e)
        {
            this.RaiseOnExpanderCollapsedEvent(this, e);
        }

        ///
        /// Filter Button Click Event
        ///  
        public event EventHandler FilterButtonClick;

        private void RaiseFilterButtonClickedEvent(object sender, RoutedEventArgs e)
        {
            if (this.FilterButtonClick != null)
            {
                this.FilterButtonClick(sender, e);
            }
        }

        private void OnFilterButtonClick(object sender, RoutedEventArgs e)
        {
            // The click is ignored unless it comes from a ToggleButton whose data context is a
            // PortSectionExpanderItem, and that item does nothing when it has no filter handler.
            if (sender is ToggleButton)
            {
                Object dataContext = (sender as ToggleButton).DataContext;
                if (dataContext is PortSectionExpanderItem)
                {
                    (dataContext as PortSectionExpanderItem).HandleFilterButtonClick();
                }
            }
            return;
        }
    }
}
