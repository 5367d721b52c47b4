namespace com.ibm.team.scm.ui.merges
{
    using System.Collections;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Automation.Peers;

    using System.Collections.Generic;

    /// <summary>
    /// Base converter that paints one row of the merge history graph onto a Canvas; subclasses
    /// supply Convert.
    /// </summary>
    public abstract class MergeGraphConverter : MarkupExtension, IMultiValueConverter
    {
        protected Hashtable mergeData = new Hashtable();

        protected Brush[] allocatedColors;

        protected Brush conflictColor;

        /**
         * The total number of lines of descent in the merge and nested merge tables.
         */
        protected int totalLinesOfDescent;

        protected bool hasConflict = false;

        /**
         * Solves the problem of coloring many objects using a small number of colors.
         * 
         * @param numberOfDistinctColors
         *            The number of colors needed. Alternatively, this is the number of
         *            contributors in the history table.
         * @param backgroundColor
         *            The back ground color is used so that none of the selected colors
         *            are too close in appearance to the background.
         */
        public void InitializeColorBox(int numberOfDistinctColors, Brush backgroundColor)
        {
            InitializeColorBox(numberOfDistinctColors, false, backgroundColor);
        }

        /// <summary>
        /// Rebuilds the palette only when the colour count or the conflict flag changes, so
        /// repeated calls with the same values reuse currentColors.
        /// </summary>
        public void InitializeColorBox(int numberOfDistinctColors,
                                        bool hasConflict,
                                        Brush backgroundColor)
        {
            if (conflictColor == null)
            {
                // Conflict points are always drawn in opaque pure red.
                conflictColor = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            }

            Brush[] existingColors = currentColors;
            bool needToRebuild = false;

            if (this.hasConflict != hasConflict)
            {
                this.hasConflict = hasConflict;
                needToRebuild = true;
            }

            if (existingColors.Length != numberOfDistinctColors || needToRebuild)
            {
                // With a conflict the generated colours are semi-transparent, which keeps them
                // apart from the opaque conflict red.
                Brush[] colors = ColorUtil.chooseContrastingColors(backgroundColor, numberOfDistinctColors, this.hasConflict);

                HashSet<Brush> availableColors = new HashSet<Brush>();
                {
                    int j;
                    for (j = 0; j < colors.Length; j++)
                    {
                        availableColors.Add(colors[j]);
                    }
                }

                Brush currentColor = backgroundColor;
                Brush[] allocatedColors = new Brush[numberOfDistinctColors];

                // Each step takes the remaining colour farthest from the previous pick, starting
                // from the background, so neighbouring branch indices get contrasting colours.
                for (int i = 0; i < numberOfDistinctColors; ++i)
                {
                    Brush chosenColor = ColorUtil.pickFarthestColor(availableColors, currentColor);
                    availableColors.Remove(chosenColor);
                    currentColor = chosenColor;
                    allocatedColors[i] = chosenColor;
                }
                this.allocatedColors = allocatedColors;
                this.currentColors = colors;
            }
        }

        protected Canvas PaintCanvas(MergeInfo mergeInfo, ListViewItem item, GridViewColumn column)
        {
            if (mergeInfo == null || item == null || column == null)
            {
                return null;
            }
            bool bForwards = true;

            // The canvas is one row high and as wide as the graph column.
            double iRow = (double)item.ActualHeight;
            double width = column.ActualWidth;
            Canvas theRect = new Canvas();
            theRect.Width = width;
            theRect.Height = iRow;

            double gap = CalculateGap(item);

            MergeInfo prev = mergeInfo.getNextInHistory();
            if (prev != null)
            {
                // The previous history entry is drawn shifted up by one row plus the gap, so its
                // lines run down from the row above into this one.
                DrawLowerLines(prev, theRect, 0, -theRect.Height - gap, gap, bForwards, item.Foreground, true);
            }
            DrawLowerLines(mergeInfo, theRect, 0, 0, gap, bForwards, item.Foreground, false);
            return theRect;
        }

        private void DrawLowerLines(MergeInfo mergeInfo, Canvas rect, double x, double y, Double gap, bool forwards, Brush defaultColour, bool drawLowerHalf)
        {
            int startOfChart = 0;
            Double width = rect.Width - startOfChart;
            // Since the history chart is fixed, we will use the available width of the
            // table to draw the chart.
            Double lineWidth = Math.Min(width / totalLinesOfDescent, rect.Height);

            double yOffset = rect.Height / 2;

            // Drawing from bottom to top because we build from the previous node to the
            // node inspected.
            double yStart = y;
            double yEnd = y + yOffset;
            // Lower lines end at the centre of the next row down: half a row, plus a full row, the
            // padding gap and 1 px.
            double yStart2 = yEnd + rect.Height + gap + 1;

            if (!forwards)
            {
                double temp = yStart;
                yStart = yStart2;
                yStart2 = temp;
                // This yOffset separates the two lines so they pass each other on the
                // way up without
                // overlapping on the way down.
                yEnd = y + rect.Height - (yEnd - y);
            }

            Brush colour = defaultColour;

            // To center the lines within the lineWidth, divide by two to push this right
            // half way into the window segment, and then multiply it by the index so it
            // moves toward our node.

            double leftStart = x + startOfChart + lineWidth / 2;
            // End the line at the right edge + the amount shifted toward our node
            double rightEnd = leftStart + lineWidth * mergeInfo.getCurrentBranch();

            double centerEnd = leftStart + lineWidth * mergeInfo.getCurrentBranch();

            int unchangedMerge = mergeInfo.getUnchangedMerge();
            int[] myMerges = mergeInfo.getMerges();
            int[] myBranches = mergeInfo.getBranches();

            // first draw the lines suitable only for the lower half of the node
            if (drawLowerHalf)
            {
                // the line is drawn from the center of the node to the left/bottom
                if (mergeInfo.getCurrentBranch() != -1)
                {
                    for (int i = 0; i < myMerges.Length; ++i)
                    {
                        int toIndex = myMerges[i];
                        double leftEnd = leftStart + lineWidth * toIndex;
                        Line create = new Line();
                        // When one merge source came through unchanged, every other merge line is
                        // dashed so that it stands out.
                        if (unchangedMerge != -1)
                        {
                            if (toIndex != unchangedMerge)
                            {
                                DoubleCollection dashArray = new DoubleCollection();
                                dashArray.Add(1.0);
                                create.StrokeDashArray = dashArray;
                            }
                        }
                        // A single merge is drawn in the current branch's colour; with several,
                        // each line takes the colour of its source.
                        if (myMerges.Length == 1)
                        {
                            create.Stroke = getColorFor(colour, mergeInfo.getCurrentBranch());
                        }
                        else
                        {
                            create.Stroke = getColorFor(colour, toIndex);
                        }
                        create.StrokeThickness = 1.5;
                        create.X1 = leftEnd;
                        create.Y1 = yStart2;
                        create.X2 = rightEnd;
                        create.Y2 = yEnd;
                        rect.Children.Add(create);
                    }
                }

                for (int sourceIndex = 0; sourceIndex < myBranches.Length; ++sourceIndex)
                {
                    int toIndex = myBranches[sourceIndex];

                    // A branch entry of -1 means there is no line for that column.
                    if (toIndex != -1)
                    {
                        double x1 = leftStart + lineWidth * toIndex;
                        double x2 = leftStart + lineWidth * sourceIndex;

                        Line create = new Line();
                        create.Stroke = getColorFor(colour, sourceIndex);
                        create.StrokeThickness = 1.5;
                        create.X1 = x2;
                        create.Y1 = yEnd;
                        create.X2 = x1;
                        create.Y2 = yStart2;
                        rect.Children.Add(create);
                    }
                }
            }

            // To ensure that the node is always drawn on top of the lines, draw this node
            // last.
            if (mergeInfo.getCurrentBranch() != -1)
            {
                int size = 3;

                Rectangle nodeRect = new Rectangle();
                nodeRect.Fill = (mergeInfo.isConflictPoint()) ? conflictColor : getColorFor(colour, mergeInfo.getCurrentBranch());
                nodeRect.Width = (size * 2) + 1;
                nodeRect.Height = (size * 2) + 1;
                Canvas.SetLeft(nodeRect, centerEnd - size);
                Canvas.SetTop(nodeRect, yEnd - size);
                rect.Children.Add(nodeRect);

                // Drawn as a red square offset 2 px up and left, then a smaller square in the
                // branch colour on top, which leaves a red border.
                if (mergeInfo.isConflictPoint())
                {
                    // double border effect for conflicts
                    Rectangle conflictRect = new Rectangle();
                    conflictRect.Fill = conflictColor;
                    conflictRect.Width = (size * 2) + 1;
                    conflictRect.Height = (size * 2) + 1;
                    Canvas.SetLeft(conflictRect, centerEnd - size - 2);
                    Canvas.SetTop(conflictRect, yEnd - size - 2);
                    rect.Children.Add(conflictRect);

                    Rectangle colorRect = new Rectangle();
                    colorRect.Fill = getColorFor(colour, mergeInfo.getCurrentBranch());
                    colorRect.Width = (size * 2) - 1;
                    colorRect.Height = (size * 2) - 1;
                    Canvas.SetLeft(colorRect, centerEnd - size);
                    Canvas.SetTop(colorRect, yEnd - size);
                    rect.Children.Add(colorRect);
                }
            }
        }

        protected Brush getColorFor(Brush defaultColour, int column)
        {
            // Columns past the allocated palette fall back to the default colour instead of
            // indexing out of range.
            if (allocatedColors != null && allocatedColors.Length > column)
            {
                return allocatedColors[column];
            }
            return defaultColour;
        }

        protected double CalculateGap(ListViewItem item)
        {
            Thickness padding = item.Padding;
            Thickness margin = item.Margin;
            // With a restyled item, the first child's Border supplies the spacing, since the
            // item's own padding and margin may not apply.
            if (item.OverridesDefaultStyle && VisualTreeHelper.GetChildrenCount(item) > 0)
            {
                Border child = VisualTreeHelper.GetChild(item, 0) as Border;
                if (child != null)
                {
                    padding = child.Padding;
                    margin = child.Margin;
                }
            }
            return padding.Top + padding.Bottom + margin.Top + margin.Bottom;
        }

        // cache the colors allocated in an attempt to reduce cross thread calls
        private Brush[] currentColors = new Brush[0];

        #region IMultiValueConverter Members

        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotImplementedException();
        }

        #endregion
    }
}
