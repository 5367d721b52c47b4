/*
 * Lays out a vertical stack of expander sections in a grid. Each section gets an auto-height row
 * (minimum 25) for its expander, then an auto-height row for a splitter that resizes the rows
 * around it. Callers pass a SectionCollection to UpdateSectionsData, then call DisplaySections to
 * rebuild the grid. AddSection, DeleteSection, HideSection and ShowSection change single sections
 * in place. They share three maps: each item's row, a height saved while a section is collapsed or
 * hidden, and the sections that were open when hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Interaction logic for FlexiGridExpander.xaml
    /// </summary>
    public partial class FlexiGridExpander : UserControl
    {
        #region Private Fields

        private SectionCollection sectionCollection;
        /// <summary>
        /// Holds sections that were expanded when HideSection hid them. ShowSection reopens each
        /// one and removes it from this list.
        /// </summary>
        private readonly List<AbstractExpanderItem> expandedHiddenItems;
        /// <summary>
        /// Stores a row height when a section collapses or is hidden, and restores it when the
        /// section expands or is shown. Entries stay until DeleteSection removes them.
        /// </summary>
        private readonly Dictionary<AbstractExpanderItem, GridLength> sectionHeightMap;
        /// <summary>
        /// Holds only expander rows, not splitter rows. Dictionary.Add throws if an item already
        /// has a row.
        /// </summary>
        private readonly Dictionary<AbstractExpanderItem, RowDefinition> rowDefinitionofSections;

        #endregion

        #region Constructors
        public FlexiGridExpander()
        {
            InitializeComponent();
            sectionCollection = new SectionCollection();
            expandedHiddenItems = new List<AbstractExpanderItem>();
            sectionHeightMap = new Dictionary<AbstractExpanderItem, GridLength>();
            rowDefinitionofSections = new Dictionary<AbstractExpanderItem, RowDefinition>();
        }
        #endregion

        #region Public And Private Methods

        /// <summary>
        /// This method add new set of expanders to the Grid.
        /// </summary>
        /// <param name="sections"></param>
        public void UpdateSectionsData(SectionCollection sections)
        {            
            // This only replaces the collection; nothing is redrawn until DisplaySections runs.
            // HideSection, ShowSection and DeleteSection return without effect for any item not in
            // this collection. That includes items added only through AddSection.
            sectionCollection = sections;
        }

        /// <summary>
        /// This method displays expanders for all expander items.
        /// </summary>
        public void DisplaySections()
        {
            // The grid is emptied first, so calling this again rebuilds it without duplicate
            // sections.
            ClearSectionGrid();
            foreach (var item in sectionCollection)
            {
                ExpanderDataTemplate expander = GetExpanderforSection();
                expander.DataContext = item;

                // Adding new row definition for expander
                RowDefinition sectionRowDefinition = new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto),
                    MinHeight = 25
                };
                SectionViewGrid.RowDefinitions.Add(sectionRowDefinition);
                // Count - 1 is the row just added. With rows cleared first, item k (from 0) gets
                // its expander in row 2k and its splitter in row 2k+1. For example, the second
                // item uses rows 2 and 3.
                Grid.SetRow(expander, SectionViewGrid.RowDefinitions.Count - 1);
                rowDefinitionofSections.Add(item, sectionRowDefinition);

                // Adding new row definition for grid splitter
                SectionViewGrid.Children.Add(expander);
                GridSplitter splitter = GetGridSplitterforSection();
                // A collapsed section starts with a disabled splitter, as the collapse handler
                // would leave it.
                splitter.IsEnabled = item.Expanded;
                SectionViewGrid.RowDefinitions.Add(new RowDefinition { Height= GridLength.Auto });
                Grid.SetRow(splitter, SectionViewGrid.RowDefinitions.Count - 1);
                // The splitter is kept on the expander so the expand and collapse handlers can
                // switch it on and off through the sender.
                expander.ExpanderSplitter = splitter;

                SectionViewGrid.Children.Add(splitter);

                // Hiding comes after both controls are in the grid, because HideSection finds the
                // expander among the grid's children.
                if(!item.SectionVisible)
                {
                    HideSection(item);
                }
            }

            // A final auto row gives the last splitter a row below it. Its PreviousAndNext
            // behavior resizes the rows on both sides of it.
            SectionViewGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        /// <summary>
        /// Adds one section the way DisplaySections does, after the rows already there. After two
        /// displayed items the grid has rows 0 to 4, so the expander goes in row 5, the splitter in
        /// row 6, and a new final row is row 7. The item is not added to sectionCollection, and its
        /// SectionVisible flag is not checked.
        /// </summary>
        public void AddSection(AbstractExpanderItem expanderItem)
        {
            ExpanderDataTemplate expander = GetExpanderforSection();
            expander.DataContext = expanderItem;

            // Adding new row definition for expander
            RowDefinition sectionRowDefinition = new RowDefinition 
            { 
                Height = new GridLength(1, GridUnitType.Auto),
                MinHeight = 25
            };
            SectionViewGrid.RowDefinitions.Add(sectionRowDefinition);
            Grid.SetRow(expander, SectionViewGrid.RowDefinitions.Count - 1);
            rowDefinitionofSections.Add(expanderItem, sectionRowDefinition);

            // Adding new row definition for grid splitter
            SectionViewGrid.Children.Add(expander);
            GridSplitter splitter = GetGridSplitterforSection();
            splitter.IsEnabled = expanderItem.Expanded;
            SectionViewGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(splitter, SectionViewGrid.RowDefinitions.Count - 1);
            expander.ExpanderSplitter = splitter;

            SectionViewGrid.Children.Add(splitter);

            SectionViewGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        /// <summary>
        /// Finds the expander whose DataContext is this item by reference and drops the item's
        /// saved state. It then collapses and hides the expander and removes it and its splitter
        /// from the grid. The rows stay in place, so the row numbers of later sections still hold;
        /// the expander row's MinHeight goes to 0 so the 25 minimum no longer keeps it open.
        /// </summary>
        public void DeleteSection(AbstractExpanderItem expanderItem)
        {
            if (!sectionCollection.Contains(expanderItem))
                return;

            ExpanderDataTemplate expanderDataTemplate = null;
            foreach (var item in SectionViewGrid.Children)
            {
                if (item is ExpanderDataTemplate)
                {
                    var candidate = item as ExpanderDataTemplate;
                    if ((candidate).DataContext == expanderItem)
                    {
                        expanderDataTemplate = candidate;
                        if (sectionHeightMap.ContainsKey(expanderItem))
                        {
                            sectionHeightMap.Remove(expanderItem);
                        }

                        if (expandedHiddenItems.Contains(expanderItem))
                        {
                            expandedHiddenItems.Remove(expanderItem);
                        }
                        expanderDataTemplate.Section_Expander.IsExpanded = false;
                        expanderDataTemplate.ExpanderSplitter.Visibility = Visibility.Hidden;
                        expanderDataTemplate.Visibility = Visibility.Hidden;
                        break;
                    }
                }
            }

            if (expanderDataTemplate != null)
            {
                SectionViewGrid.Children.Remove(expanderDataTemplate.ExpanderSplitter);
                SectionViewGrid.Children.Remove(expanderDataTemplate);

                // Setting up the row heights to zero
                if (rowDefinitionofSections.ContainsKey(expanderItem))
                {
                    var row = rowDefinitionofSections[expanderItem];
                    row.MinHeight = 0;

                    rowDefinitionofSections.Remove(expanderItem);
                }
            }
        }

        public void HideSection(AbstractExpanderItem expanderItem)
        {
            if (!sectionCollection.Contains(expanderItem))
                return;

            expanderItem.SectionVisible = false;

            foreach (var item in SectionViewGrid.Children)
            {
                if (item is ExpanderDataTemplate)
                {
                    ExpanderDataTemplate expanderDataTemplate = item as ExpanderDataTemplate;
                    if ((expanderDataTemplate).DataContext == expanderItem)
                    {
                        if (rowDefinitionofSections.ContainsKey(expanderItem))
                        {
                            RowDefinition row = rowDefinitionofSections[expanderItem];
                            // The height is saved before it is forced to Auto below, so
                            // ShowSection can bring back a height set with a splitter.
                            sectionHeightMap[expanderItem] = row.Height;
                        }
                        // This must be read before IsExpanded is set to false on the next line, or
                        // whether the section was open would be lost.
                        if (expanderDataTemplate.Section_Expander.IsExpanded)
                        {
                            expandedHiddenItems.Add(expanderItem);
                        }
                        expanderDataTemplate.Section_Expander.IsExpanded = false;
                        expanderDataTemplate.Visibility = Visibility.Hidden;
                        expanderDataTemplate.ExpanderSplitter.Visibility = Visibility.Hidden;

                        if (rowDefinitionofSections.ContainsKey(expanderItem))
                        {
                            RowDefinition row = rowDefinitionofSections[expanderItem];
                            // Visibility.Hidden still takes layout space, so with Auto and
                            // MinHeight 0 the row shrinks to the collapsed expander's size, not to
                            // zero.
                            row.MinHeight = 0;
                            row.Height = GridLength.Auto;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses HideSection. It reopens the expander only if it was open when hidden, shows the
        /// expander and its splitter, and puts back MinHeight 25 and the saved height, or Auto if
        /// none was saved. Example: a section at 200 pixels that was hidden has 200 saved, and
        /// showing it sets the row back to 200.
        /// </summary>
        public void ShowSection(AbstractExpanderItem expanderItem)
        {
            if (!sectionCollection.Contains(expanderItem))
                return;

            expanderItem.SectionVisible = true;

            foreach (var item in SectionViewGrid.Children)
            {
                if (item is ExpanderDataTemplate)
                {
                    ExpanderDataTemplate expanderDataTemplate = item as ExpanderDataTemplate;
                    if ((expanderDataTemplate).DataContext == expanderItem)
                    {
                        if (expandedHiddenItems.Contains(expanderItem))
                        {
                            expandedHiddenItems.Remove(expanderItem);
                            expanderDataTemplate.Section_Expander.IsExpanded = true;
                        }
                        expanderDataTemplate.Visibility = Visibility.Visible;
                        expanderDataTemplate.ExpanderSplitter.Visibility = Visibility.Visible;

                        if (rowDefinitionofSections.ContainsKey(expanderItem))
                        {
                            RowDefinition row = rowDefinitionofSections[expanderItem];
                            row.MinHeight = 25;
                            row.Height = sectionHeightMap.ContainsKey(expanderItem) ? sectionHeightMap[expanderItem] 
                                : new GridLength(1, GridUnitType.Auto);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes children from last to first so RemoveAt does not shift indexes still to be
        /// visited; children e0, s0, e1, s1 go as index 3, 2, 1, 0. Each expander's DataContext is
        /// set to null so it drops its item. Row definitions and the row map are cleared too, but
        /// saved heights and the hidden-expanded list are kept.
        /// </summary>
        private void ClearSectionGrid()
        {
            //ALM-2700 Resolving Memory leaks
            if (SectionViewGrid.Children.Count > 0) 
            {
                for (int childIndex = this.SectionViewGrid.Children.Count - 1; childIndex >= 0; childIndex--)
                {
                    var element = SectionViewGrid.Children[childIndex]; 
                    if (element != null)
                    {
                        ExpanderDataTemplate expanderDataTemplate = element as ExpanderDataTemplate ;
                        if (expanderDataTemplate != null)
                        {
                            expanderDataTemplate.DataContext = null;
                        }
                        SectionViewGrid.Children.RemoveAt(childIndex);
                    }
                }
            }

            //clear row definitions
            SectionViewGrid.Children.Clear();
            SectionViewGrid.RowDefinitions.Clear(); //ALM-2700 Resolving Memory leaks
            rowDefinitionofSections.Clear();
        }

        /// <summary>
        /// This method add necessary expanders to the Grid widget.
        /// </summary>
        private ExpanderDataTemplate GetExpanderforSection()
        {
            // Both events are wired to this control's handlers. This is how a collapse or expand
            // reaches the row map.
            ExpanderDataTemplate itemUserController = new ExpanderDataTemplate();
            itemUserController.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            itemUserController.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            itemUserController.Margin = new Thickness(1, 0, 1, 0);
            itemUserController.OnExpanderExpanded += new EventHandler(expander_OnExpanderExpanded);
            itemUserController.OnExpanderCollapsed += new EventHandler(expander_OnExpanderCollapsed);
            return itemUserController;
        }

        /// <summary>
        /// This method adds necessary Splitters to the Grid Widget.
        /// </summary>
        private GridSplitter GetGridSplitterforSection()
        {
            // Rows direction with PreviousAndNext makes a drag resize the rows just above and
            // below the splitter's own row: this section's expander row and the row after it.
            // ShowsPreview means the new size is applied only when the drag ends.
            GridSplitter gridSplitter = new GridSplitter
            {
                ResizeDirection = GridResizeDirection.Rows,
                ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                ShowsPreview = true,
                IsTabStop = false,
                BorderBrush = Brushes.LightSteelBlue,
                BorderThickness = new Thickness(1),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Margin = new Thickness(1, 0, 1, 0)
            };
            gridSplitter.IsTabStop = false;
            gridSplitter.MouseEnter += new MouseEventHandler(gridSplitter_MouseEnter);
            gridSplitter.MouseLeave += new MouseEventHandler(gridSplitter_MouseLeave);
            return gridSplitter;
        }

        private void gridSplitter_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender is GridSplitter)
            {
                (sender as GridSplitter).BorderBrush = Brushes.LightSteelBlue;
                (sender as GridSplitter).BorderThickness = new Thickness(1);
            }
        }

        private void gridSplitter_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender is GridSplitter)
            {
                (sender as GridSplitter).BorderBrush = Brushes.SteelBlue;
                (sender as GridSplitter).BorderThickness = new Thickness(2);
            }
        }

        /// <summary>
        /// Saves the current row height, which a splitter drag may have changed, then sets Auto so
        /// the row fits the collapsed expander. It also disables the splitter so a closed section
        /// cannot be resized. Items with no recorded row, such as deleted sections, are ignored.
        /// </summary>
        private void expander_OnExpanderCollapsed(object sender, EventArgs e)
        {
            if (sender != null && sender is ExpanderDataTemplate)
            {
                AbstractExpanderItem item = (sender as ExpanderDataTemplate).DataContext as AbstractExpanderItem;
                if (item != null && rowDefinitionofSections.ContainsKey(item))
                {
                    RowDefinition row = rowDefinitionofSections[item];
                    sectionHeightMap[item] = row.Height;
                    row.Height = GridLength.Auto;
                    if ((sender as ExpanderDataTemplate).ExpanderSplitter != null)
                    {
                        (sender as ExpanderDataTemplate).ExpanderSplitter.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Puts back the height saved on collapse, or Auto if none was saved, and enables the
        /// splitter again. Example: a row at 150 pixels that collapses stores 150 and goes to Auto;
        /// expanding sets it back to 150.
        /// </summary>
        private void expander_OnExpanderExpanded(object sender, EventArgs e)
        {
            if (sender != null && sender is ExpanderDataTemplate)
            {
                AbstractExpanderItem item = (sender as ExpanderDataTemplate).DataContext as AbstractExpanderItem;
                if (item != null && rowDefinitionofSections.ContainsKey(item))
                {
                    RowDefinition row = rowDefinitionofSections[item];
                    row.Height = sectionHeightMap.ContainsKey(item) ? sectionHeightMap[item] : new GridLength(1, GridUnitType.Auto);
                    if ((sender as ExpanderDataTemplate).ExpanderSplitter != null)
                    {
                        (sender as ExpanderDataTemplate).ExpanderSplitter.IsEnabled = true;
                    }
                }
            }
        }

        #endregion
    }
}
