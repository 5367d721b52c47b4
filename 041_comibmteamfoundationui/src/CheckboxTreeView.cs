using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.foundation.ui {
	/// <summary>
	/// A control that operates the same as the Tree control, but allows for <code>CheckboxTreeItems</code> to be added and operated
	/// on with the Tree paradigm (see the doc for the <code>CheckboxTreeItem</code> static methods).
	/// </summary>
	public class CheckboxTreeView : TreeView {

		/// <summary>
		/// The name of the bound item's property that holds the check state.  Updating it gives the nodes a new binding.
		/// </summary>
		public string IsCheckedBindingName {
			get { return isCheckedBindingName; }
			set {
				isCheckedBindingName = value;
				// A binding in use cannot change, so a new style based on the current one carries
				// a new binding; setting it regenerates the containers.
				Style style = new Style(typeof(TreeViewItem), ItemContainerStyle);
				style.Setters.Add(new Setter(IsItemCheckedProperty, new Binding(value)));
				this.ItemContainerStyle = style;
			}
		}

		/// <summary>
		/// The name of the bound item's property that holds the check state.
		/// </summary>
		private string isCheckedBindingName = "IsChecked";

		/// <summary>
		/// Constructors a new structure and default style.  This <em>will</em> overwrite any TreeView.ExpandTree 
		/// binding with a default binding with a one of false.
		/// </summary>
		public CheckboxTreeView() {
			Style itemContainerStyle = new Style();
			itemContainerStyle.TargetType = typeof(TreeViewItem);
			// Every node starts collapsed, and this style replaces any ItemContainerStyle set
			// earlier.
			itemContainerStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, false));
			// Items are marked as accepting Return so Enter can reach the KeyDown handler and act
			// as a toggle key.
			itemContainerStyle.Setters.Add(new Setter(KeyboardNavigation.AcceptsReturnProperty, true));
			// Each container's check state binds to the data item's property named by
			// IsCheckedBindingName, "IsChecked" here as the field initializer has already run. It
			// is two-way by default through the property metadata.
			itemContainerStyle.Setters.Add(new Setter(IsItemCheckedProperty, new Binding(IsCheckedBindingName)));
			// Setting this to true attaches the mouse and key handlers through
			// OnToggleBehaviourChanged.
			itemContainerStyle.Setters.Add(new Setter(ToggleBehaviourProperty, true));

            this.ItemContainerStyle = itemContainerStyle;
		}


		#region IsItemChecked property configuration

		/// <summary>
		/// <code>DependencyProperty</code> used for determining the check state of the node.
		/// </summary>
		private static readonly FrameworkPropertyMetadataOptions propertyMetadata =
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
            FrameworkPropertyMetadataOptions.Journal;

		/// <summary>
		/// <code>DependencyProperty</code> used for CheckboxTreeItems (sets the value of the Tree node to {true, false, null} when ran as 
		/// a standalone).  Binds to the IsItemChecked property and fires events when the state has been changed.
		/// </summary>
		public static readonly DependencyProperty IsItemCheckedProperty = DependencyProperty.RegisterAttached(
			"IsItemChecked", typeof(bool?), typeof(CheckboxTreeView), new FrameworkPropertyMetadata((bool?)false, propertyMetadata, OnItemIsCheckedChanged));


		/// <summary>
		/// Get the check state of the node in the tree that contains this item.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public static bool? GetItemIsChecked(DependencyObject d) {
			return (bool?)d.GetValue(IsItemCheckedProperty);
		}

		/// <summary>
		/// Set the check state of the node in the tree that contains this item.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="value"></param>
		public static void SetItemIsChecked(DependencyObject d, bool? value) {
			d.SetValue(IsItemCheckedProperty, value);
		}

		/// <summary>
		/// Set the check state of the node in the tree that contains this item.
		/// </summary>
		/// <param name="d"></param>
		public static void ToggleItemCheckedState(DependencyObject d) {
			bool? b = GetItemIsChecked(d);
			// Checked or gray becomes unchecked, and unchecked becomes checked, so a user toggle
			// never produces gray.
			SetItemIsChecked(d, (b == true || b == null) ? (bool?)false : true);
		}

		/// <summary>
		/// Event handler for ItemIsChecked property changed events.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnItemIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			UIElement element = d as UIElement;
			if (element != null) {
				// The change is re-raised as the matching ToggleButton routed event (Checked,
				// Unchecked or Indeterminate) so listeners can handle it as they would for a
				// CheckBox. Objects that are not a UIElement raise nothing.
				bool? b = (bool?)e.NewValue;
				RoutedEventArgs re;
				if (b == true) {
					re = new RoutedEventArgs(ToggleButton.CheckedEvent);
				} else if (b == false) {
					re = new RoutedEventArgs(ToggleButton.UncheckedEvent);
				} else {
					re = new RoutedEventArgs(ToggleButton.IndeterminateEvent);
				}
				element.RaiseEvent(re);
			}
		}

		#endregion

		#region Mouse event handling
		
		
		/// <summary>
		/// DepedencyProperty that determines if this item toggles it's check state when clicked.  Should by default listen to double
		/// clicks, if not set the property to false and add event handling on a double click to call <code>ToggleItemCheckedState</code>.
		/// </summary>
		public static readonly DependencyProperty ToggleBehaviourProperty = DependencyProperty.RegisterAttached(
			"ToggleBehaviourProperty", typeof(bool), typeof(CheckboxTreeView), new FrameworkPropertyMetadata((Boolean)false, OnToggleBehaviourChanged));

		/// <summary>
		/// Set the toggle behaviour of a node when mouse clicked. You should not need to call this (though it is possible)...
		/// <code>ToggleBehaviourProperty</code> makes this unnecessary for most uses.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="value"></param>
		public static void SetToggleBehaviour(DependencyObject d, bool value) {
			d.SetValue(ToggleBehaviourProperty, value);
		}

		/// <summary>
		/// Event handler when the toggle behaviour changes.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnToggleBehaviourChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TreeViewItem item = d as TreeViewItem;
			if (item != null) {
				// Handlers attach only to TreeViewItem containers; on other objects the property
				// has no effect.
				if ((bool)e.NewValue) {
					item.MouseDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
					item.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
					item.KeyDown += new KeyEventHandler(OnKeyDown);
				} else {
					item.MouseDown -= new MouseButtonEventHandler(OnMouseLeftButtonDown);
					item.MouseLeftButtonDown -= new MouseButtonEventHandler(OnMouseLeftButtonDown);
					item.KeyDown -= new KeyEventHandler(OnKeyDown);
				}
			}
		}
		
		/// <summary>
		/// Left mouse button down event handling for the node, calls the toggle on the node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (e.ChangedButton != MouseButton.Left) {
				return;
			}
			ToggleItemCheckedState(sender as DependencyObject);
			// Marking the event handled stops it bubbling to ancestor TreeViewItems, so only the
			// clicked node toggles.
			e.Handled = true;
		}

		/// <summary>
		/// Space Key event handling for the node, calls the toggle on the space bar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnKeyDown(object sender, KeyEventArgs e) {
			// The OriginalSource check limits toggling to keys pressed on this item itself, not
			// ones bubbled up from a nested item. Any modifier, such as Ctrl+Space, is left to
			// default handling.
			if (e.OriginalSource == sender && Keyboard.Modifiers == ModifierKeys.None) {
				if (e.Key == Key.Space || e.Key == Key.Return) {
					ToggleItemCheckedState(sender as DependencyObject);
					// Marking the key handled keeps ancestor items from toggling as well.
					e.Handled = true;
				}
			}
		}

		#endregion
    }
}
