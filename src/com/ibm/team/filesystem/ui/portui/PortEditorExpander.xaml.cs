/*
 * Lays out expander sections in SectionViewGrid as alternating rows: each section's expander gets
 * a row, followed by a row for a GridSplitter that resizes the sections on either side.
 * DisplaySections rebuilds the whole layout from sectionCollection. It records each section's row
 * definition and height in rowDefinitionofSections and sectionHeightMap and links each splitter to
 * the sections above and below it. Splitters come from GetGridSplitterforSection, and
 * ClearSectionGrid detaches template DataContexts before emptying the grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.foundation.ui.usercontrols.expander;

namespace com.ibm.team.filesystem.ui.portui {
    public partial class PortEditorExpander : AbstractGridExpander {
        public PortEditorExpander() {
            InitializeComponent();
        }

        public override void DisplaySections() {
            ClearSectionGrid();
            // This is the final item of the collection, which gets no splitter below it; it is
            // null for an empty collection.
            var lastVisibleSection = sectionCollection.Count > 0 ?
                    sectionCollection[sectionCollection.Count - 1] :
                    null;

            // Two Auto rows are added per section, one for the expander and one for the splitter.
            // With 3 sections that makes 6 rows, with expanders on rows 0, 2 and 4 and splitters
            // on rows 1 and 3.
            for (var i = 0; i < sectionCollection.Count; i++) {
                GridLength rowDefinitionHeight;
                if (i >= sectionCollection.Count - 1) {
                    rowDefinitionHeight = new GridLength(1, GridUnitType.Star);
                } else {
                    rowDefinitionHeight = GridLength.Auto;
                }

                var rowDefinition = new RowDefinition {Height = GridLength.Auto};
                SectionViewGrid.RowDefinitions.Add(rowDefinition);
                rowDefinition = new RowDefinition {Height = GridLength.Auto};
                SectionViewGrid.RowDefinitions.Add(rowDefinition);
            }

            var row = 0;
            VerticalSectionSplitter aboveSplitter = null;
            foreach (var item in sectionCollection) {
                var expander = GetExpander();
                expander.DataContext = item;
                var isLastVisibleSection = item == lastVisibleSection;

                Grid.SetRow(expander, row);

                SectionViewGrid.Children.Add(expander);

                // Each section is mapped to its expander's row definition and to the height that
                // row has at layout time.
                rowDefinitionofSections.Add(item, SectionViewGrid.RowDefinitions[row]);
                sectionHeightMap.Add(item, SectionViewGrid.RowDefinitions[row].Height);
                row++;
                // The splitter made for the previous section learns which section lies below it
                // once that section is reached.
                if (aboveSplitter != null) {
                    aboveSplitter.BelowSection = item;
                }

                // Add a splitter after each section except the last visible one. If the final 
                // visible section is to be made shorter by dragging the splitter down (i.e. north
                // splitter), the last section in the panel will get longer as a result since all
                // panels are bottom aligned, which would be unexpected.
                if (!isLastVisibleSection) {
                    var splitter = GetGridSplitterforSection() as VerticalSectionSplitter;
                    // A splitter is enabled only while the section above it is expanded.
                    splitter.IsEnabled = item.Expanded;
                    Grid.SetRow(splitter, row);

                    expander.ExpanderSplitter = splitter;
                    SectionViewGrid.Children.Add(splitter);
                    splitter.SizeChanged += gridSplitter_SizeChanged;
                    splitter.AboveSection = item;
                    aboveSplitter = splitter;
                }

                // Initially hide the sections that are marked as not visible so they are not
                // shown in the section panel
                if (!item.SectionVisible) {
                    HideSection(item);
                }

                row++;
            }
        }

        private void gridSplitter_SizeChanged(object sender, SizeChangedEventArgs e){
        }

        public override void AddSection(AbstractExpanderItem expanderItem) {
        }

        public override void DeleteSection(AbstractExpanderItem expanderItem) {
        }

        public override void HideSection(AbstractExpanderItem expanderItem) {
        }

        public override void ShowSection(AbstractExpanderItem expanderItem) {
        }

        protected override GridSplitter GetGridSplitterforSection() {
            // PreviousAndNext makes a drag resize the expander row above the splitter and the one
            // below it.
            var splitter = new VerticalSectionSplitter() {
                ResizeDirection = GridResizeDirection.Rows,
                ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                ShowsPreview = true,                //This only shows where the splitter will be, not how big each resizing section will get
                //IsTabStop works only with external border (Grid) as well
                IsTabStop = false,
                BorderBrush = Brushes.LightSteelBlue,
                BorderThickness = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(1.0, 0, 1.0, 0)};

            splitter.MouseEnter += gridSplitter_MouseEnter;
            splitter.MouseLeave += gridSplitter_MouseLeave;

            splitter.DragCompleted += gridSplitter_DragCompleted;

            return splitter;
        }

        protected override void ClearSectionGrid() {
            // Expander templates lose their DataContext before removal; the Clear calls after the
            // loop then empty any remaining children and all row definitions.
            if (SectionViewGrid.Children.Count > 0) {
                for (var i = 0; i < SectionViewGrid.Children.Count; i++) {
                    var element = SectionViewGrid.Children[i];
                    if (element != null) {
                        var template = element as AbstractExpanderDataTemplate;
                        if (template != null) {
                            template.DataContext = null;
                        }
                        SectionViewGrid.Children.RemoveAt(i);
                    }
                }
            }
            SectionViewGrid.Children.Clear();
            SectionViewGrid.RowDefinitions.Clear();
        }

        /// <summary>
        /// Holds the sections on either side of the splitter, as set by DisplaySections.
        /// </summary>
        internal class VerticalSectionSplitter : GridSplitter {
            public AbstractExpanderItem AboveSection { get; set; }

            public AbstractExpanderItem BelowSection { get; set; }
        }
    }
}
