using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
namespace com.ibm.team.scm.ui.historyview.merges
{
    /// <summary>
    /// Graphic Context aka GC requires environment from the caller
    /// </summary>
    /// <remarks>
    /// It is as though everything is done in the caller space
    /// There is no RTCListViewItem to use.
    /// </remarks>
    public class GC
    {
        public Brush Color { get;set; }
        public GC(Canvas canvas)
        {
            rect = canvas;
        }
        
        // line
        public void drawLine(double x1, double y1, double x2, double y2)
        {
            // Every call adds a new Line to the canvas, so drawing order sets which shape ends up
            // on top.
            Line line = new Line();
            line.Stroke = Color;
            line.StrokeThickness = 2;
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
            
            // The shape takes the current Color, so setting Color after a draw call does not
            // change shapes already added.
            rect.Children.Add(line);
        }
        
        // filled rect
        public void fillRectangle(double x, double y, double width, double height)
        {
            Rectangle rectangle = new Rectangle();
            rectangle.Fill = Color;
            // A Rectangle has no X and Y of its own; its position comes only from the Canvas
            // attached properties.
            Canvas.SetLeft(rectangle, x);
            Canvas.SetTop(rectangle, y);
            rectangle.Width = width;
            rectangle.Height = height;
            
            rect.Children.Add(rectangle);
        }
        
        private System.Windows.Controls.Canvas rect;
    }
}
