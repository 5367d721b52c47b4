/*
 * Builds a collapsible block of flow-document content. The header paragraph holds an inline toggle
 * button, and the child blocks are kept in a separate list outside the section. InitializeTreeView
 * rebuilds the visible Blocks from the header and, when expanded, those children. Callers fill
 * TreeBlocks first and then call InitializeTreeView; later clicks on the toggle rebuild the
 * section again.
 */
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    class CustomTreeSection : Section
    {
        public Paragraph TreeHeader { get; private set; }
        /// <summary>
        /// Child content kept apart from Blocks, so collapsing can drop it from view without losing
        /// it.
        /// </summary>
        public List<Block> TreeBlocks { get; private set; }
        public readonly ToggleButton toggleButton;

        private readonly InlineUIContainer toggleContainer;

        public CustomTreeSection() : base()
        {
            TreeBlocks = new List<Block>();
            TreeHeader = new Paragraph();

            toggleButton = new ToggleButton();
            toggleButton.Background = WorkItemWidgetsWpfHelper.GetStandardBackground();
            toggleButton.Cursor = Cursors.Hand;
            toggleButton.BorderThickness = new Thickness(5.0);
            toggleButton.Click += new RoutedEventHandler(ToggleButton_Click);

            // Hosts the button inside the header paragraph's text flow, centred on the text
            // baseline.
            toggleContainer = new InlineUIContainer(toggleButton);
            toggleContainer.BaselineAlignment = BaselineAlignment.Center;
            toggleContainer.Cursor = Cursors.Arrow;
            TreeHeader.Inlines.Add(toggleContainer);
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // The checked state stands for expanded, and the rebuild that follows reads it through
            // IsCollapsed.
            toggleButton.IsChecked = !toggleButton.IsChecked;
            InitializeTreeView();
        }

        public bool IsCollapsed
        {
            // A null checked state counts as collapsed, as does an unchecked one.
            get { return !(toggleButton.IsChecked ?? false); }
            set { toggleButton.IsChecked = !value; }
        }

        public void InitializeTreeView()
        {
            // The section is rebuilt from scratch each call, so repeated calls never duplicate the
            // header or the children.
            Blocks.Clear();
            if (TreeBlocks.Count == 0)
            {
                // With no children the button goes to its third, null state, which IsCollapsed
                // reads as collapsed, so only the header is shown.
                toggleButton.IsChecked = null;
            }
            Blocks.Add(TreeHeader);

            if (!IsCollapsed)
            {
                Blocks.AddRange(TreeBlocks);
                // The tooltip names the action a click would take next: collapse when expanded,
                // expand when collapsed.
                TreeHeader.ToolTip = WorkItemUILibraryResources.Editor_Comment_Collapse;
            }
            else
            {
                TreeHeader.ToolTip = WorkItemUILibraryResources.Editor_Comment_Expand;
            }
        }
    }
}
