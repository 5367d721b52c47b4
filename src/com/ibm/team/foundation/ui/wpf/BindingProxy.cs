using System.Windows;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// Carries a binding's value into places outside the visual tree, which cannot bind to the
    /// DataContext themselves: placed in the resources, it holds in Data what its owner's
    /// DataContext gives, and elements there bind to the resource.
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
    }
}
