using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace com.ibm.team.process.ui.wpf
{
    /// <summary>
    /// A toolbar icon drawn from path data in the grey of disabled text, so that it suits every
    /// Visual Studio theme. The geometry is scaled uniformly to the size of the icon.
    /// </summary>
    public class VisualStudioGreyscalePathIcon : ContentControl
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(Geometry), typeof(VisualStudioGreyscalePathIcon),
                new FrameworkPropertyMetadata(null, OnDataChanged));

        private readonly Path path;

        public VisualStudioGreyscalePathIcon()
        {
            path = new Path();
            path.Stretch = Stretch.Uniform;
            path.SetResourceReference(Shape.FillProperty, SystemColors.GrayTextBrushKey);
            this.Content = path;
        }

        /// <summary>
        /// The outline of the icon.
        /// </summary>
        public Geometry Data
        {
            get { return (Geometry)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisualStudioGreyscalePathIcon)d).path.Data = (Geometry)e.NewValue;
        }
    }
}
