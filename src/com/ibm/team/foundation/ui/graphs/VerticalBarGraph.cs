/*
 * Vertical bar graph that draws one rectangle per table row, left to right, each rising from
 * BottomMargin to a height scaled against the largest value. PlotGraph clears the canvas and
 * rebuilds everything on each call. It takes its size from ChangeDrawingArea or, failing that,
 * from the canvas's actual size. Value labels, axis labels, tooltips, fills and mouse callbacks
 * come from the settings and delegates of BarGraph.
 */
using System.Windows.Controls;
using System.Windows;
using System.Data;
using System.Windows.Shapes;
using System.Windows.Media;
using com.ibm.team.foundation.ui.graphs.args;

namespace com.ibm.team.foundation.ui.graphs
{
    public class VerticalBarGraph : BarGraph
    {
        /// <summary>
        /// Create an empty Vertical Bar Graph with the data set to the minimum graph dimensions
        /// </summary>
        public VerticalBarGraph()
            : base()
        {
            // Adopts the fixed Width and Height that the XAML gives the canvas; when they are
            // unset, these are NaN.
            CanvasWidth = canvas.Width;
            CanvasHeight = canvas.Height;
        }

        /// <summary>
        /// C# calls the parameterless base constructor implicitly, so InitializeComponent has run
        /// before canvas is used.
        /// </summary>
        public VerticalBarGraph(DataTable values, double width, double height)
        {
            this.Values = values;
            SetCanvasArea(width, height);
        }

        public VerticalBarGraph(double width, double height)
            : this(null, width, height)
        {
        }

        #region Helper Methods

        /// <summary>
        /// Subtracts the margins from the requested size. For example, 400 by 300 with the default
        /// margins 20, 10, 10 and 20 gives a 370 by 270 canvas.
        /// </summary>
        private void SetCanvasArea(double width, double height)
        {
            canvas.Width = width - LeftMargin - RightMargin;
            canvas.Height = height - BottomMargin - TopMargin;
            CanvasWidth = canvas.Width;
            CanvasHeight = canvas.Height;
        }

        #endregion

        public override void PlotGraph()
        {
            if (Values == null)
            {
                return;
            }

            canvas.Children.Clear();

            // A drawing area of 0 or NaN means none was set, so the canvas's laid-out size is used
            // instead.
            double drawableWidth = (double.IsNaN(DrawingAreaWidth) || DrawingAreaWidth == 0) ? canvas.ActualWidth : DrawingAreaWidth;
            double drawableHeight = (double.IsNaN(DrawingAreaHeight) || DrawingAreaHeight == 0) ? canvas.ActualHeight : DrawingAreaHeight;

            CanvasWidth = drawableWidth - LeftMargin - RightMargin;
            CanvasHeight = drawableHeight - BottomMargin - TopMargin;

            string[] xFields = ConvertToString(Values.Rows, TextFieldName);
            double[] yFields = ConvertToDouble(Values.Rows, ValueFieldName);

            // Optional handler for clicks on graph
            object[] handlerField = GetData(Values.Rows, HandlerFieldName);

            object[] toolTipField = GetData(Values.Rows, ToolTipFieldName);

            // Bar widths come from CanvasWidth, which already excludes the left and right margins.
            // Lengths use the height minus Margin at top and bottom.
            double barWidth = ComputeBarWidth(xFields.Length, LeftMargin, RightMargin, CanvasWidth);
            double computedHeight = CanvasHeight - (2 * Margin);
            double[] lengths = ComputeBarLengths(yFields, computedHeight);

            // Add axis lines
            if (ShowXAxisLine)
            {
                DrawXAxisLine();
            }

            if (ShowYAxisLine)
            {
                DrawYAxisLine();
            }

            double startX = LeftMargin;

            Style style = this.Resources["BarStyle"] as Style;

            for (int i = 0; i < lengths.Length; i++)
            {
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle()
                {
                    Width = barWidth,
                    Height = lengths[i],
                    Tag = (handlerField != null) ? handlerField[i] : null,
                };

                rect.StrokeThickness = 1.0;
                rect.Stroke = System.Windows.Media.Brushes.Black;

                // The tooltip callback takes priority, and the tooltip column is used only when no
                // callback is set.
                if (BarToolTipHandler != null)
                {
                    BarToolTipHandler(rect);
                }
                else if (toolTipField != null)
                {
                    rect.ToolTip = toolTipField[i];
                }
                // Style is null when the resource is missing or is not a Style, which leaves the
                // bar unstyled.
                rect.Style = style;

                // The colour picker receives the same Tag value as the mouse callbacks, so bars
                // can be coloured by their handler object.
                rect.Fill = (BarColorPicker != null)
                            ? BarColorPicker(this, new BarGraphEventArgs(rect.Tag))
                            : defaultBarColor;

                RegisterEventHandlers(rect);

                double fromLeft = startX;
                double fromBottom = BottomMargin;
                Canvas.SetBottom(rect, fromBottom);
                Canvas.SetLeft(rect, fromLeft);
                canvas.Children.Add(rect);

                if (ShowYValueOnTop)
                {
                    // Work-around to getting the Y value visible since canvas that is the parent for the text and rectangle
                    // are both scaled equally. Using the two group transformation approach might help with this problem.
                    ShowYValue(rect, fromBottom + rect.Height + 5, fromLeft, yFields[i].ToString());
                }

                if (ShowLabelAlongAxis)
                {
                    // Puts the label's bottom edge textHeight below the bar's base: 20 - 15 = 5
                    // with the defaults.
                    ShowXValue(rect, BottomMargin - textHeight, fromLeft, xFields[i]);
                }

                // The next bar starts one bar width plus the gap further right. For example, width
                // 65 and gap 10 start bars at 20, 95, 170.
                startX += barWidth + GapBetweenBars;
            }
        }
    }
}
