/*
 * Abstract WPF bar graph base that holds a DataTable of values, layout margins, label options and
 * per-bar callbacks, while subclasses implement PlotGraph to draw on the canvas. Callers set
 * column names and an input table through SetInput. The canvas SizeChanged handler records the new
 * drawing area and replots. Helpers turn table columns into string, double or object arrays, size
 * bars from the canvas width and scale lengths against the largest value. Each bar rectangle
 * carries its handler object in Tag, which the mouse and context-menu handlers wrap in
 * BarGraphEventArgs for the matching public delegate.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Data;
using System.Windows.Markup;
using com.ibm.team.foundation.ui.graphs.args;

namespace com.ibm.team.foundation.ui.graphs
{
    /// <summary>
    /// Interaction logic for BarGraph.xaml
    /// </summary>
    public abstract partial class BarGraph : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These are public delegate fields, not events: assigning one replaces any earlier
        /// handler, and each is checked for null before it is called.
        /// </summary>
        public BarClickDelegate BarClickedActionHandler;
        public BarMouseEnterDelegate BarMouseEnterActionHandler;
       
        public BarMouseLeaveDelegate BarMouseLeaveActionHandler;
        
        public BarContextMenuOpeningDelegate BarContextMenuOpenActionHandler;
        
        /// <summary>
        /// VerticalBarGraph calls this once per bar while plotting to choose its fill. When it is
        /// null, defaultBarColor is used.
        /// </summary>
        public BarColorPickerDelegate BarColorPicker;

        /// <summary>
        /// Receives each new bar rectangle so it can set the tooltip. When set, it takes priority
        /// over the tooltip column.
        /// </summary>
        public BarToolTipDelegate BarToolTipHandler;

        public delegate void BarClickDelegate(object sender, BarGraphEventArgs e);
        public delegate void BarMouseEnterDelegate(object sender, BarGraphEventArgs e);
        public delegate void BarMouseLeaveDelegate(object sender, BarGraphEventArgs e);
        public delegate void BarContextMenuOpeningDelegate(object sender, BarGraphEventArgs e);
        public delegate System.Windows.Media.Brush BarColorPickerDelegate(object sender, BarGraphEventArgs e);
        public delegate void BarToolTipDelegate(System.Windows.Shapes.Rectangle rectangle);

        /// <summary>
        /// Hides the inherited FrameworkElement.Margin with a plain number. Bar width subtracts it
        /// on both sides, and the axis lines are offset by it.
        /// </summary>
        protected double Margin = 5;
        private int gap = 10;
        private int leftMargin = 20;
        private int rightMargin = 10;
        private int topMargin = 10;
        private int bottomMargin = 20;

        // Height used to create a label with two lines
        protected int textHeight = 15;
        // Cursor used when hovering over the bar graph
        private Cursor cursor = System.Windows.Input.Cursors.Arrow;

        // Color for x and y axis
        private SolidColorBrush xaxisColor = new SolidColorBrush(Colors.Black);
        private SolidColorBrush yaxisColor = new SolidColorBrush(Colors.Black);

        // Flags to control labels
        private bool showYValueOnTop = true;
        private bool showLabelAlongAxis = true;

        // Value for labels text and font size
        private int graphTextFontSize = 10;

        // Default bar color
        protected System.Windows.Media.Brush defaultBarColor = new SolidColorBrush(Colors.Silver);

        /// <summary>
        /// InitializeComponent must run before anything touches canvas or Resources, since both
        /// come from the XAML.
        /// </summary>
        protected BarGraph()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the value that will be plotted 
        /// </summary>
        protected DataTable Values { get; set; }
        /// <summary>
        /// Holds canvas dimensions
        /// </summary>
        protected double CanvasWidth { get; set; }
        protected double CanvasHeight { get; set; }
        /// <summary>
        /// Set only through ChangeDrawingArea. A value of zero or NaN makes VerticalBarGraph fall
        /// back to the canvas's actual size.
        /// </summary>
        protected double DrawingAreaWidth { get; private set; }
        protected double DrawingAreaHeight { get; private set; }
        /// <summary>
        /// Holds column names for the values to plot
        /// </summary>

        public string ValueFieldName { get; set; }
        /// <summary>
        /// The conversion helpers look these column names up in Values. A null name yields empty
        /// labels, zero values, or no handler or tooltip array.
        /// </summary>
        public string TextFieldName { get; set; }
        public string HandlerFieldName { get; set; }
        public string ToolTipFieldName { get; set; }

        /// <summary>
        /// Invoked from canvas_SizeChanged whenever both dimensions are positive, possibly before
        /// any input was set, so Values may still be null.
        /// </summary>
        public abstract void PlotGraph();

        public int GapBetweenBars
        {
            get { return gap; }
            set { gap = value; }
        }

        public int LeftMargin
        {
            get { return leftMargin; }
            set { leftMargin = value; }
        }

        public int RightMargin
        {
            get { return rightMargin; }
            set { rightMargin = value; }
        }

        public int TopMargin
        {
            get { return topMargin; }
            set { topMargin = value; }
        }

        public int BottomMargin
        {
            get
            {
                return bottomMargin;
            }
            set { bottomMargin = value; }
        }

        public Cursor CursorOnHoverOverBar
        {
            get { return cursor; }
            set
            {
                cursor = value;
                // Looks up BarStyle on every set and appends a Cursor setter, so setting it twice
                // adds two setters. Once the style is in use it is sealed, Setters.Add throws, and
                // the failure is only logged, so set this before bars take the style.
                Style style = this.Resources["BarStyle"] as Style;
                if (style != null)
                {
                    try
                    {
                        // Add cursor to style
                        style.Setters.Add(new Setter(Canvas.CursorProperty, cursor));
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "Failed to add cursor style for hovering over graph: " + e);
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to false, so no axis line is drawn unless it is enabled.
        /// </summary>
        public bool ShowXAxisLine { get; set; }

        public bool ShowYAxisLine { get; set; }

        public SolidColorBrush XAxisColor
        {
            get { return xaxisColor; }
            set { xaxisColor = value; }
        }

        public SolidColorBrush YAxisColor
        {
            get { return yaxisColor; }
            set { yaxisColor = value; }
        }

        public bool ShowYValueOnTop
        {
            get { return showYValueOnTop; }
            set { showYValueOnTop = value; }
        }

        public bool ShowLabelAlongAxis
        {
            get { return showLabelAlongAxis; }
            set { showLabelAlongAxis = value; }
        }

        public int GraphTextFontSize
        {
            get { return graphTextFontSize; }
            set { graphTextFontSize = value; }
        }

        /// <summary>
        /// A null table or one with fewer than two columns is ignored and the previous Values are
        /// kept. Nothing replots here; PlotGraph runs on the next resize or an explicit call.
        /// </summary>
        public void SetInput(DataTable input)
        {
            if (IsInputValid(input))
            {
                Values = input;
            }
        }

        /// <summary>
        /// Stores the size that PlotGraph uses in place of the canvas's actual size. It does not
        /// redraw.
        /// </summary>
        public void ChangeDrawingArea(double width, double height)
        {
            DrawingAreaWidth = width;
            DrawingAreaHeight = height;
        }

        #region Helper Methods

        /// <summary>
        /// Returns one entry per row, in row order. A null field name or a null cell gives an empty
        /// string, as does DBNull, whose ToString is empty. A name missing from the table throws
        /// from the row indexer.
        /// </summary>
        protected string[] ConvertToString(DataRowCollection rows, string fieldName)
        {
            string[] fields = new string[rows.Count];
            int i = 0;
            foreach (DataRow row in rows)
            {
                object o = (fieldName != null) ? row[fieldName] : null;

                fields[i++] = (o != null) ? o.ToString() : string.Empty;
            }
            return fields;
        }

        /// <summary>
        /// A null field name gives all zeros; otherwise each cell goes through the private
        /// converter.
        /// </summary>
        protected double[] ConvertToDouble(DataRowCollection rows, string fieldName)
        {
            double[] fields = new double[rows.Count];
            int i = 0;
            foreach (DataRow row in rows)
            {
                fields[i++] = (fieldName != null) ? ConvertToDouble(row[fieldName]) : 0;
            }
            return fields;
        }

        /// <summary>
        /// Returns null, not an empty array, when fieldName is null, and callers treat that as the
        /// column being absent.
        /// </summary>
        protected object[] GetData(DataRowCollection rows, string fieldName)
        {
            object[] fields = null;
            if (fieldName != null)
            {
                fields = new object[rows.Count];
                int i = 0;
                foreach (DataRow row in rows)
                {
                    fields[i++] = (fieldName != null) ? row[fieldName] : null;
                }
            }
            return fields;
        }

        private static double ConvertToDouble(object o)
        {
            if (o == null)
            {
                return 0;
            }

            try
            {
                return Convert.ToDouble(o);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private bool IsInputValid(DataTable input)
        {
            if ((input == null) || (input.Columns.Count < 2))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handlers are only added here, so each new rectangle created by PlotGraph gets its own
        /// registration.
        /// </summary>
        protected void RegisterEventHandlers(System.Windows.Shapes.Rectangle bar)
        {
            // On click event
            bar.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(OnBarClick);
            // On hover
            bar.MouseEnter += new MouseEventHandler(OnMouseEnter);
            // Mouse Leave
            bar.MouseLeave += new MouseEventHandler(OnMouseLeave);
            // Context menu opening 
            bar.ContextMenuOpening += new ContextMenuEventHandler(OnContextMenuOpening);
        }

        /// <summary>
        /// The sender is the bar rectangle, and releasing the left button forwards its Tag, which
        /// is the handler value from the table or null.
        /// </summary>
        private void OnBarClick(object sender, EventArgs e)
        {
            if (sender is System.Windows.Shapes.Rectangle)
            {
                System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;
                // Bar Click event
                if (BarClickedActionHandler != null)
                {
                    BarClickedActionHandler(sender, new BarGraphEventArgs(rect.Tag));
                }
            }
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            if (sender is System.Windows.Shapes.Rectangle)
            {
                System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;
                // Bar Mouse Enter event
                if (BarMouseEnterActionHandler != null)
                {
                    BarMouseEnterActionHandler(sender, new BarGraphEventArgs(rect.Tag));
                }
            }
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            if (sender is System.Windows.Shapes.Rectangle)
            {
                System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;
                // Bar Mouse Leave event
                if (BarMouseLeaveActionHandler != null)
                {
                    BarMouseLeaveActionHandler(sender, new BarGraphEventArgs(rect.Tag));
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the other bar handlers. The event is not marked handled, so
        /// a ContextMenu set on the bar still opens.
        /// </summary>
        private void OnContextMenuOpening(object sender, EventArgs e)
        {
            if (sender is System.Windows.Shapes.Rectangle)
            {
                System.Windows.Shapes.Rectangle rect = sender as System.Windows.Shapes.Rectangle;
                // Bar context menu opening event
                if (BarContextMenuOpenActionHandler != null)
                {
                    BarContextMenuOpenActionHandler(sender, new BarGraphEventArgs(rect.Tag));
                }
            }
        }

        /// <summary>
        /// Takes the width left after Margin on both sides and one gap between each pair of bars,
        /// and splits it evenly. For example, width 300, Margin 5, gap 10 and 4 bars give (300 - 10
        /// - 30) / 4 = 65. With zero bars the double division yields positive infinity.
        /// </summary>
        protected double ComputeBarWidth(int numberOfBars, int leftmargin, int rightmargin, double canvasWidth)
        {
            double actualCanvasWidth = canvasWidth - ((2 * Margin) + ((numberOfBars - 1) * GapBetweenBars));
            double width = (actualCanvasWidth) / numberOfBars;

            return width;
        }

        /// <summary>
        /// Scales each value against the largest, so the tallest bar fills totalHeight. For
        /// example, values 2, 5, 10 with height 100 give 20, 50, 100. When no value is above zero,
        /// every length stays 0.
        /// </summary>
        protected double[] ComputeBarLengths(double[] values, double totalHeight)
        {
            double maxValue = GetMaxValue(values);

            double[] lengths = new double[values.Length];
            if (maxValue > 0)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    lengths[i] = (values[i] / maxValue) * totalHeight;
                }
            }

            return lengths;
        }

        /// <summary>
        /// Starts at 0, so an empty or all-negative array returns 0.
        /// </summary>
        protected double GetMaxValue(double[] values)
        {
            double max = 0;
            for (int i = 0; i < values.Length; i++)
            {
                max = (values[i] > max) ? values[i] : max;
            }

            return max;
        }

        #endregion

        #region Graph operations

        /// <summary>
        /// Spans from Margin - 5 to CanvasWidth - Margin + 5 at Y = CanvasHeight, and is then
        /// placed by the canvas bottom and left offsets.
        /// </summary>
        protected void DrawXAxisLine()
        {
            Line line = new Line();
            line.Stroke = XAxisColor;
            line.X1 = Margin - 5;
            line.X2 = CanvasWidth - Margin + 5;
            line.Y1 = CanvasHeight;
            line.Y2 = CanvasHeight;
            line.Visibility = Visibility.Visible;
            Canvas.SetBottom(line, bottomMargin);
            Canvas.SetLeft(line, LeftMargin);
            canvas.Children.Add(line);
        }


        /// <summary>
        /// Uses a fixed blue stroke and runs vertically from -20 to CanvasHeight - BottomMargin +
        /// 5, with no Canvas offsets set.
        /// </summary>
        protected void DrawYAxisLine()
        {
            Line line = new Line();
            line.Stroke = new SolidColorBrush(Colors.Blue);

            line.X1 = Margin - 5;
            line.X2 = Margin - 5;
            line.Y1 = -1 * 20;
            line.Y2 = CanvasHeight - BottomMargin + 5;
            line.Visibility = Visibility.Visible;
            canvas.Children.Add(line);
        }

        /// <summary>
        /// Centres the text over the bar by giving the block the bar's width and the same left
        /// offset.
        /// </summary>
        protected void ShowYValue(System.Windows.Shapes.Rectangle rect, double bottom, double left, string value)
        {
            TextBlock txt = new TextBlock();
            txt.Width = rect.Width;
            txt.FontSize = GraphTextFontSize;
            txt.TextAlignment = System.Windows.TextAlignment.Center;
            txt.Text = value;
            Canvas.SetBottom(txt, bottom);
            Canvas.SetLeft(txt, left);
            canvas.Children.Add(txt);
        }

        /// <summary>
        /// The label is clipped to textHeight with an ellipsis, and the full text stays available
        /// in the tooltip.
        /// </summary>
        protected void ShowXValue(System.Windows.Shapes.Rectangle rect, double bottom, double left, string value)
        {
            TextBlock txt = new TextBlock();
            txt.Width = rect.Width;
            // Allow the text to display at most two lines
            txt.MaxHeight = textHeight;
            txt.FontSize = GraphTextFontSize;
            txt.TextAlignment = System.Windows.TextAlignment.Center;
            txt.TextTrimming = TextTrimming.CharacterEllipsis;
            txt.Text = value;
            txt.ToolTip = value;
            Canvas.SetBottom(txt, bottom);
            Canvas.SetLeft(txt, left);
            canvas.Children.Add(txt);
        }

        #endregion

        /// <summary>
        /// Replots only when both dimensions are positive, so a collapsed or unmeasured canvas
        /// leaves the previous drawing in place.
        /// </summary>
        private void canvas_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Recompute the graph based on the new canvas size
            Size newSize = e.NewSize;
            if (newSize.Height > 0)
            {
                if (e.NewSize.Width > 0)
                {
                    this.ChangeDrawingArea(e.NewSize.Width, e.NewSize.Height);
                    PlotGraph();
                }
            }
        }
    }
}
