using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Base of the grids that stack the sections of a <see cref="SectionCollection"/> one below
    /// the other, each in an expander made by <see cref="ExpanderTemplateProviderDelegate"/>, with
    /// splitters between them. The subclass lays out the rows; this class keeps the section data
    /// and sizes a section's row when its expander collapses or expands.
    /// </summary>
    public abstract class AbstractGridExpander : UserControl
    {
        /// <summary>
        /// Makes the control that shows one section.
        /// </summary>
        public delegate AbstractExpanderDataTemplate ExpanderTemplateProvider();

        #region Protected Fields

        /// <summary>
        /// Replaced wholesale by UpdateSectionsData.
        /// </summary>
        protected SectionCollection sectionCollection;
        /// <summary>
        /// Last row height per item, kept on collapse and restored on expand.
        /// </summary>
        protected readonly Dictionary<AbstractExpanderItem, GridLength> sectionHeightMap;
        /// <summary>
        /// Maps each item to its expander row.
        /// </summary>
        protected readonly Dictionary<AbstractExpanderItem, RowDefinition> rowDefinitionofSections;

        #endregion

        protected AbstractGridExpander()
        {
            sectionCollection = new SectionCollection();
            sectionHeightMap = new Dictionary<AbstractExpanderItem, GridLength>();
            rowDefinitionofSections = new Dictionary<AbstractExpanderItem, RowDefinition>();
        }

        /// <summary>
        /// Makes the control of each section; set before DisplaySections runs.
        /// </summary>
        public ExpanderTemplateProvider ExpanderTemplateProviderDelegate { get; set; }

        /// <summary>
        /// Stores the sections; nothing is drawn until DisplaySections runs.
        /// </summary>
        public void UpdateSectionsData(SectionCollection sections)
        {
            sectionCollection = sections;
        }

        public abstract void DisplaySections();

        public abstract void AddSection(AbstractExpanderItem expanderItem);

        public abstract void DeleteSection(AbstractExpanderItem expanderItem);

        public abstract void HideSection(AbstractExpanderItem expanderItem);

        public abstract void ShowSection(AbstractExpanderItem expanderItem);

        protected abstract GridSplitter GetGridSplitterforSection();

        /// <summary>
        /// Removes the section controls and rows; the row map is left to the subclass.
        /// </summary>
        protected abstract void ClearSectionGrid();

        /// <summary>
        /// Makes the control of a section with the template provider and hooks its expand and
        /// collapse to this grid.
        /// </summary>
        protected AbstractExpanderDataTemplate GetExpander()
        {
            AbstractExpanderDataTemplate expander = ExpanderTemplateProviderDelegate();
            expander.OnExpanderExpanded += expander_OnExpanderExpanded;
            expander.OnExpanderCollapsed += expander_OnExpanderCollapsed;
            return expander;
        }

        protected void gridSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is GridSplitter)
            {
                (sender as GridSplitter).BorderBrush = Brushes.LightSteelBlue;
                (sender as GridSplitter).BorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// The thicker, darker border marks the splitter as draggable while the pointer is over it.
        /// </summary>
        protected void gridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is GridSplitter)
            {
                (sender as GridSplitter).BorderBrush = Brushes.SteelBlue;
                (sender as GridSplitter).BorderThickness = new Thickness(2);
            }
        }

        /// <summary>
        /// A drag resizes the rows on both sides of the splitter; the heights of the expanded
        /// sections are kept so that a later collapse and expand restores them.
        /// </summary>
        protected void gridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            foreach (KeyValuePair<AbstractExpanderItem, RowDefinition> entry in rowDefinitionofSections.ToList())
            {
                if (entry.Key.Expanded)
                {
                    sectionHeightMap[entry.Key] = entry.Value.Height;
                }
            }
        }

        private void expander_OnExpanderCollapsed(object sender, EventArgs e)
        {
            AbstractExpanderDataTemplate template = sender as AbstractExpanderDataTemplate;
            AbstractExpanderItem item = template != null ? template.DataContext as AbstractExpanderItem : null;
            if (item != null && rowDefinitionofSections.ContainsKey(item))
            {
                RowDefinition row = rowDefinitionofSections[item];
                // The current height is kept so expanding restores it; the Auto row then shrinks
                // to the header.
                sectionHeightMap[item] = row.Height;
                row.Height = GridLength.Auto;
                if (template.ExpanderSplitter != null)
                {
                    template.ExpanderSplitter.IsEnabled = false;
                }
            }
        }

        private void expander_OnExpanderExpanded(object sender, EventArgs e)
        {
            AbstractExpanderDataTemplate template = sender as AbstractExpanderDataTemplate;
            AbstractExpanderItem item = template != null ? template.DataContext as AbstractExpanderItem : null;
            if (item != null && rowDefinitionofSections.ContainsKey(item))
            {
                RowDefinition row = rowDefinitionofSections[item];
                row.Height = sectionHeightMap.ContainsKey(item) ? sectionHeightMap[item] : GridLength.Auto;
                if (template.ExpanderSplitter != null)
                {
                    template.ExpanderSplitter.IsEnabled = true;
                }
            }
        }
    }
}
