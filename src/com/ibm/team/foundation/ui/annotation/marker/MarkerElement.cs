/*
 * Draws one clickable coloured bar per annotation in the editor margin, placing each bar by
 * mapping its line range onto the pixels of the lines currently on screen. Draw clears the canvas,
 * then FindFirstAndLastLinesInVisibleArea works out the fully visible line range and the height of
 * a partly scrolled top line. The outlining manager's collapsed regions are reduced to line pairs,
 * and IsAnnotationRegionVisible turns each marker's lines into a top and height that skip hidden
 * lines. DrawAnnotationRectangle adds the bar and stores the marker object in its Tag, which the
 * click handler reads to call that marker's callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using System.Windows.Input;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.foundation.ui.annotation.marker
{
    class MarkerElement : Canvas
    {
        public static readonly EditorOptionKey<double> MarkMarginWidthId = new EditorOptionKey<double>("TextMarkerClone1/MarkMarginWidth");

        private const double MarkHeight = 4.0;

        private const double MarkSpacing = 6.0;

        private const double MarkOffset = 2.0;
                    
        private readonly IWpfTextView textView;

        private readonly Pen pen;

        private readonly DrawingVisual drawingVisual;

        /// <summary>
        /// List of child objects.
        /// </summary>        
        private VisualCollection visualChildren;

        /// <summary>
        /// Drawing object used to draw marks.
        /// </summary>
        private DrawingContext drawingContext;

        
        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerElement" /> class.
        /// </summary>
        /// <param name="textView">Text view instance.</param>
        /// <param name="drawingVisual">Drawing object used to draw marks.</param>
        public MarkerElement(IWpfTextView textView, DrawingVisual drawingVisual)
        {
            this.textView = textView;         
           
            visualChildren = new VisualCollection(this);
   

            // Fixed margin width of 9; each bar is 8 wide, so bars fit with one unit to spare.
            this.Width = 9;
            pen = new Pen(new SolidColorBrush(Colors.DarkBlue), 3);
                       
        }

        public void Dispose()
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {

            base.OnRender(drawingContext);
           
        }

        public void Draw(IList<MarkerHelperObject> markerHelpers, IOutliningManager outliningManager)
        {
            
            var start = this.textView.TextViewLines.FirstVisibleLine.Start;
            var end = this.textView.TextViewLines.LastVisibleLine.Start;
            // Every Draw rebuilds the bars from scratch, so earlier rectangles and their click
            // handlers are dropped, not updated.
            this.Children.Clear();
            double lineHeight = this.textView.LineHeight;           
            int firstFullyVisibleLineNumber, lastLineNumber, partiallyVisibleTopLine;
            double lineCountAdjustment;
            FindFirstAndLastLinesInVisibleArea(outliningManager, out firstFullyVisibleLineNumber, out lastLineNumber, out lineCountAdjustment, out partiallyVisibleTopLine);
            // A partial top strip is drawn only when the top line shows a nonzero fraction and is
            // not itself counted as fully visible.
            bool isTopLinePartiallyVisible = lineCountAdjustment > 0 && partiallyVisibleTopLine < firstFullyVisibleLineNumber;
            
            // The span runs from the start of the first visible line to the start of the last, so
            // only collapsed regions overlapping the screen are collected.
            SnapshotSpan snapshotSpan = new SnapshotSpan(start, end);
            // Passing true asks only for exposed collapsed regions, which keeps regions nested
            // inside another collapsed region from having their hidden lines counted twice.
            IEnumerable<ICollapsible> collapsed = outliningManager.GetCollapsedRegions(snapshotSpan, true);
            IList<Region> collapsedRegions = GetCollapsedRegionLineRange(collapsed);


            foreach (var markerHelper in markerHelpers)
            {
                if (isTopLinePartiallyVisible && markerHelper.CoversLineNumber(partiallyVisibleTopLine))
                {
                    // The strip for the partly visible top line sits at 0 and is exactly as tall
                    // as the visible part of that line.
                    DrawAnnotationRectangle(lineCountAdjustment, markerHelper, 0);
                }

                double top, height;
                // The range test lets through only markers overlapping the fully visible lines;
                // the rest are skipped without any pixel work.
                if (markerHelper.BeginLine <= lastLineNumber && markerHelper.EndLine >= firstFullyVisibleLineNumber
                    && IsAnnotationRegionVisible(collapsedRegions, markerHelper.BeginLine, markerHelper.EndLine, firstFullyVisibleLineNumber, lastLineNumber, lineHeight, out top, out height))
                {
                    // Tops from IsAnnotationRegionVisible count from the first fully visible line,
                    // so they are shifted down by the top strip's height.
                    DrawAnnotationRectangle(height, markerHelper, top + lineCountAdjustment);
                }

            }

            return;
        }

        private void DrawAnnotationRectangle(double height, MarkerHelperObject markerHelper, double top)
        {
            var rect = new System.Windows.Shapes.Rectangle();
            rect.Width = 8;
            rect.Height = height;
            
            rect.Fill = new SolidColorBrush(markerHelper.MarkerColor);
            rect.ToolTip = markerHelper.Tooltip;            
            rect.Tag = markerHelper;
            this.Children.Add(rect);
            Canvas.SetTop(rect, top);
            rect.MouseLeftButtonDown += new MouseButtonEventHandler(Marker_MouseLeftButtonDown);

        }


        private bool IsAnnotationRegionVisible(IList<Region> collapsedLineRange, int markerBeginLine, int markerEndLine, int firstVisibleLine, int lastVisibleLine, double lineHeight, out double top, out double height)
        {
            // take into account the case when the begin and end of the region lie outside the visible region
            int annotatedBeginLine = (markerBeginLine < firstVisibleLine) ? firstVisibleLine : markerBeginLine;
            // The end is clamped to lastVisibleLine, which the caller passes as one past the last
            // visible line.
            int annotatedEndLine = (markerEndLine < lastVisibleLine) ? markerEndLine : lastVisibleLine;

            if(collapsedLineRange == null || collapsedLineRange.Count == 0)
            {
                top = (annotatedBeginLine - firstVisibleLine) * lineHeight;
                height = (annotatedEndLine - annotatedBeginLine) * lineHeight;
                return true;
            }


            var beginline = GetRegionContainingLine(annotatedBeginLine, collapsedLineRange);
            var endline = GetRegionContainingLine(annotatedEndLine, collapsedLineRange);
            // Both ends lie strictly inside the same collapsed region, so the whole marker is
            // hidden; false stops the caller from drawing it.
            if (beginline != null && beginline == endline)
            {
                top = (annotatedBeginLine - firstVisibleLine) * lineHeight;
                height = 0;
                return false;
            }

            // An end that falls inside a collapsed region is moved to that region's boundary,
            // because the region's inner lines take no screen rows.
            int annotatedBeginLine2 = (beginline != null) ? beginline.EndLine : annotatedBeginLine;
            int annotatedEndLine2 = (endline != null) ? endline.BeginLine : annotatedEndLine;
                       
            IList<Region> collapsedRegions = GetRegionsInLineRange(annotatedBeginLine2, annotatedEndLine2, collapsedLineRange);
            if (collapsedRegions == null)
            {
                top = (annotatedBeginLine2 - firstVisibleLine) * lineHeight;
                height = (annotatedEndLine2 - annotatedBeginLine2) * lineHeight;
                return true;
            }

            
            int hiddenCount = 0;
            foreach (var region in collapsedRegions)
            {
                // Each fully enclosed region hides End − Begin rows, since its first line stays on
                // screen as the collapsed header.
                hiddenCount += (region.EndLine - region.BeginLine);
            }

            var collapsedRegionsUntilMarkerBegin = GetRegionsInLineRange(firstVisibleLine, annotatedBeginLine2, collapsedLineRange);
            int hiddenCountBeforeMarkerBegin = 0;
            foreach (var region in collapsedRegionsUntilMarkerBegin)
            {
                hiddenCountBeforeMarkerBegin += (region.EndLine - region.BeginLine);
            }



            top = ((annotatedBeginLine2 - firstVisibleLine) - hiddenCountBeforeMarkerBegin) * lineHeight;
            height = ((annotatedEndLine2 - annotatedBeginLine2) - hiddenCount) * lineHeight;

            return true;
        }

        private Region GetRegionContainingLine(int lineNumber, IList<Region> regions)
        {
            foreach(var region in regions)
            {
                // The comparison is strict, so a line equal to a region's first or last line is
                // not treated as inside it.
                if(lineNumber > region.BeginLine && lineNumber < region.EndLine)
                {
                    return region;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps only regions lying wholly within [beginLine, endLine], inclusive. The early return
        /// assumes the regions are sorted by BeginLine.
        /// </summary>
        private IList<Region> GetRegionsInLineRange(int beginLine, int endLine, IList<Region> regions)
        {
            List<Region> regionList = new List<Region>(regions.Count);

            foreach (var region in regions)
            {
                if (region.BeginLine > endLine)
                {
                    return regionList;
                }

                if (region.BeginLine >= beginLine && region.EndLine <= endLine)
                {
                    regionList.Add(region);
                }
            }
            return regionList;
        }
        
        /// <summary>
        /// Zero-based snapshot line numbers of a collapsed region's first and last lines.
        /// </summary>
        private class Region
        {
            internal int BeginLine { get; set; }
            internal int EndLine { get; set; }
        }

        /// <summary>
        /// Turns each collapsed extent into the line numbers of its start and end against the
        /// current snapshot; null input gives null.
        /// </summary>
        private IList<Region> GetCollapsedRegionLineRange(IEnumerable<ICollapsible> collapsed)
        {
            if (collapsed == null)
            {
                return null;
            }

            IList<Region> regionList = new List<Region>(collapsed.Count());

            foreach (ICollapsible collapsible in collapsed)
            {
                var span = (collapsible.Extent);
                var startPoint = span.GetStartPoint(this.textView.TextSnapshot);
                var endPoint = span.GetEndPoint(this.textView.TextSnapshot);
                Region regionToAdd = new Region() { BeginLine = startPoint.GetContainingLine().LineNumber, EndLine = endPoint.GetContainingLine().LineNumber };
                regionList.Add(regionToAdd);
            }

            return regionList;
        }

        /// <summary>
        /// Outputs: the first line that is fully on screen, one past the last visible line, the
        /// pixel height of the visible part of a partly scrolled top line, and that top line's
        /// number.
        /// </summary>
        private void FindFirstAndLastLinesInVisibleArea(IOutliningManager outliningManager, out int firstFullyVisibleLineNumber, out int lastLineNumber, out double adjustment, out int partiallyVisibleTopLine)
        {
            IWpfTextViewLine firstVisibleLine = this.textView.TextViewLines.FirstVisibleLine;
            IWpfTextViewLine lastVisibleLine = this.textView.TextViewLines.LastVisibleLine;

            SnapshotPoint start = this.textView.TextViewLines.FirstVisibleLine.Start;
            SnapshotPoint end = this.textView.TextViewLines.LastVisibleLine.Start;
            // Counts snapshot lines between the first and last visible lines, so lines inside
            // collapsed regions are included in this count.
            int visibleLineCount = end.GetContainingLine().LineNumber - start.GetContainingLine().LineNumber + 1;
            int firstVisibleLineNumber = start.GetContainingLine().LineNumber;
            double lineHeight = this.textView.LineHeight;
            firstFullyVisibleLineNumber = firstVisibleLineNumber;
            partiallyVisibleTopLine = firstVisibleLineNumber;
            adjustment = 0.0;
            if (firstVisibleLine.VisibilityState == VisibilityState.PartiallyVisible)
            {
                Rect visibleRect = firstVisibleLine.VisibleArea;
                double visibleTop = visibleRect.Y;
                double visibleHeight = lastVisibleLine.Bottom - visibleTop;
                double totalHeight = lineHeight * visibleLineCount;
                // Example: 30 lines of height 16 give 480, and with 470 visible the difference is
                // 10, so mod is 10 and the adjustment 6. When the difference is a whole number of
                // lines, the adjustment is 0.
                double mod = (totalHeight - visibleHeight) % lineHeight;
                adjustment = (lineHeight - mod) % lineHeight;

                //check if the text is scrolled at the line end or at the middle of the line
                ITextViewLine currentLine = this.textView.TextViewLines.GetTextViewLineContainingYCoordinate(visibleTop + adjustment + +1.0);
                SnapshotPoint currentLinePos = currentLine.Start;
                int currentLineNumber = currentLinePos.GetContainingLine().LineNumber;

                SnapshotSpan snapshotSpan = new SnapshotSpan(start, end);
                int collapsedLinesCount;
                bool isCollapsed = IsStartingOfRegion(outliningManager, snapshotSpan, firstVisibleLineNumber, out collapsedLinesCount);
                int tempLineNumber = firstVisibleLineNumber + 1 + collapsedLinesCount;
                firstFullyVisibleLineNumber = firstVisibleLineNumber != currentLineNumber ? tempLineNumber : firstVisibleLineNumber;
            }
            // One past the last visible line, matching the exclusive end used in
            // IsAnnotationRegionVisible.
            lastLineNumber = end.GetContainingLine().LineNumber + 1;
        }

        /// <summary>
        /// Only the first collapsed region returned is checked; it counts only when it begins on
        /// the given line, and then collapsedLinesCount is its last line minus its first.
        /// </summary>
        private bool IsStartingOfRegion(IOutliningManager outliningManager, SnapshotSpan snapshotSpan, int firstVisibleLine, out int collapsedLinesCount)
        {
            collapsedLinesCount = 0;
            var collapsedRegion = outliningManager.GetCollapsedRegions(snapshotSpan, true);
            if (collapsedRegion == null)
            {
                return false;
            }

            var enumerator = collapsedRegion.GetEnumerator(); 
            var isEmpty = !enumerator.MoveNext();
            if (!isEmpty)
            {
                var firstRegion = enumerator.Current;
                var extent = (firstRegion.Extent);
                var start = extent.GetStartPoint(this.textView.TextSnapshot);
                var end = extent.GetEndPoint(this.textView.TextSnapshot);
                var firstCollapsedLineNumber = start.GetContainingLine().LineNumber;

                if (firstCollapsedLineNumber != firstVisibleLine)
                {
                    return false;
                }
                var lastCollapsedLineNumber = end.GetContainingLine().LineNumber;

                collapsedLinesCount = lastCollapsedLineNumber - firstCollapsedLineNumber;

                return true;
            }
            return false;
        }

        private void Marker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var markerElement = e.Source as System.Windows.Shapes.Rectangle;
            if (markerElement != null)
            {
                var markerHelper = markerElement.Tag as MarkerHelperObject;
                if (markerHelper != null)
                {                 
                    // The click is routed to the handler stored on the marker object that was
                    // placed in the rectangle's Tag when it was drawn.
                    markerHelper.CallbackHandler.HandleCallBack(markerHelper);
                }
            }
            // The event is marked handled even when the source is not a marker bar, so the click
            // goes no further up the element tree.
            e.Handled = true;
        }
    }
}
