/*
 * Extends a WPF TreeView whose item containers bind an attached nullable-bool IsItemChecked to a
 * property of each data item, named by IsCheckedBindingName. Each change of that attached value
 * raises ToggleButton's Checked, Unchecked or Indeterminate routed event on the container. Turning
 * on the attached toggle behaviour hooks mouse and key handlers on each TreeViewItem. Those
 * handlers flip the attached value, and the two-way binding carries it back to the data item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui
{
    public class CheckboxTreeView : TreeView
    {

        /// <summary>
        /// Two-way by default, so a toggle on the container writes back to the bound model property
        /// without the style setting a binding mode.
        /// </summary>
        private static readonly FrameworkPropertyMetadataOptions propertyMetadata = FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal;

        /// <summary>
        /// Defaults to false (unchecked) for containers without a binding.
        /// </summary>
        public static readonly DependencyProperty IsItemCheckedProperty = DependencyProperty.RegisterAttached("IsItemChecked", typeof(bool?), typeof(CheckboxTreeView),  new FrameworkPropertyMetadata(false, propertyMetadata, OnItemIsCheckedChanged));

        /// <summary>
        /// Registered under the name "ToggleBehaviourProperty", so XAML that refers to this
        /// attached property by name must use that string.
        /// </summary>
        public static readonly DependencyProperty ToggleBehaviourProperty = DependencyProperty.RegisterAttached("ToggleBehaviourProperty", typeof(bool), typeof(CheckboxTreeView), new FrameworkPropertyMetadata(false, OnToggleBehaviourChanged));

        private readonly Binding isCheckedBinding;
        private string isCheckedBindingName = "IsChecked";

        public string IsCheckedBindingName
        {
            get { return isCheckedBindingName; }
            set
            {
                this.isCheckedBindingName = value;
                // Changes the path of the same Binding object that the item container style's
                // setter holds.
                this.isCheckedBinding.Path = new PropertyPath(value);
            }
        }

        public CheckboxTreeView()
        {
            // Built before the style so that the IsItemChecked setter below can take this Binding;
            // the default path is "IsChecked".
            isCheckedBinding = new Binding(this.IsCheckedBindingName);
            Style style = new Style();
            style.TargetType = typeof(TreeViewItem);
            // Items start collapsed, and AcceptsReturn lets Return reach the KeyDown toggle
            // handler.
            style.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, false));
            style.Setters.Add(new Setter(KeyboardNavigation.AcceptsReturnProperty, true));
            style.Setters.Add(new Setter(IsItemCheckedProperty, isCheckedBinding));
            style.Setters.Add(new Setter(ToggleBehaviourProperty, true));

            // Replaces any ItemContainerStyle set before construction.
            this.ItemContainerStyle = style;
        }

        public static bool? GetItemIsChecked(DependencyObject d)
        {
            return (bool?)d.GetValue(IsItemCheckedProperty);
        }

        public static void SetItemIsChecked(DependencyObject d, bool? value)
        {
            d.SetValue(IsItemCheckedProperty, value);
        }

        public static void ToggleItemCheckedState(DependencyObject d) 
        { 
            bool? check = GetItemIsChecked(d); 
            // Cycles the state: true becomes false, false becomes true (HasValue), and null
            // becomes false, so an indeterminate item toggles to unchecked.
            SetItemIsChecked(d, check != true ? check.HasValue : false); 
        }

        private static void OnItemIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // this is fired after the bound model has been updated.  The event below notifies the UI
            UIElement control = d as UIElement;
            if (control != null)
            {
                bool? newvalue = (bool?)e.NewValue;
                RoutedEventArgs arg;
                // A null value maps to the Indeterminate event, matching a three-state checkbox.
                if (newvalue == true)
                {
                    arg = new RoutedEventArgs(System.Windows.Controls.Primitives.ToggleButton.CheckedEvent);
                }
                else if (newvalue == false)
                {
                    arg = new RoutedEventArgs(System.Windows.Controls.Primitives.ToggleButton.UncheckedEvent);
                }
                else
                {
                    arg = new RoutedEventArgs(System.Windows.Controls.Primitives.ToggleButton.IndeterminateEvent);
                }
                control.RaiseEvent(arg);
            }
        }

        public static void SetToggleBehaviour(DependencyObject d, bool value)
        {
            d.SetValue(ToggleBehaviourProperty, value);
        }

        private static void OnToggleBehaviourChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem control = d as TreeViewItem;
            if (control != null)
            {
                bool newValue = (bool)e.NewValue;
                // WPF runs this callback only when the value actually changes, so repeated true
                // assignments do not subscribe the handlers twice.
                if ((bool)newValue)
                {
                    control.MouseLeftButtonDown += OnMouseLeftButtonDown;
                    control.KeyDown += OnKeyDown;
                }
                else
                {
                    control.MouseLeftButtonDown -= OnMouseLeftButtonDown;
                    control.KeyDown -= OnKeyDown;
                }
            }
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ToggleItemCheckedState(sender as DependencyObject);
            // Marking the event handled stops it bubbling to ancestor TreeViewItems, which have
            // the same handler and would otherwise toggle as well.
            e.Handled = true;
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on keys aimed at this item itself, not ones bubbling up from a nested
            // item, and only with no modifier keys held.
            if (e.OriginalSource == sender && Keyboard.Modifiers == ModifierKeys.None)
            {
                if (e.Key == Key.Space || e.Key == Key.Return)
                {
                    ToggleItemCheckedState(sender as DependencyObject);
                    e.Handled = true;
                }
            }
        }
    }
}
