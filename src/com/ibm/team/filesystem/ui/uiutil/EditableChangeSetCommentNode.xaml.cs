/*
 * Shows a change set comment inside a tree view node as read-only text, and switches it in place
 * to a text box whose text is saved through EditInPlaceChangeSetCommentHandler when Enter is
 * pressed. MakeEditable and MakeNonEditable swap the visibility of _textBlock and _textBox. They
 * also attach and detach the handler for the shared pending-changes refresh mediator, so that
 * before a refresh the unsaved text is stored in ChangeSetCommentEditManager under ChangeSetTag,
 * and ContinueEditNode can later restore it. Each lookup walks up the visual tree to the enclosing
 * TreeViewItem, whose PCTreeItem header supplies the change set handle. Drops on an outgoing
 * change set node are forwarded as an event that carries the change set, workspace and work item
 * ids.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Threading;
using com.ibm.team.filesystem.ui.events;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.filesystem.ui.data;
using System.Windows.Data;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.uiutil
{
	public partial class EditableChangeSetCommentNode : UserControl
	{
		/// <summary>
		/// Set by EditNode or ContinueEditNode and handed to the save handler; it stays null if
		/// neither was called before a save.
		/// </summary>
		private UserControl parentControl;

		/// <summary>
		/// Change set item id used as the key in ChangeSetCommentEditManager; filled once by
		/// SetChangeSetTag.
		/// </summary>
		public string ChangeSetTag
		{
			get;
			set;
		}

		public EditableChangeSetCommentNode()
		{
			this.InitializeComponent();

		}

		#region PendingChangesRefreshEventMediator events
		/// <summary>
		/// Attached only while the node is editable, so a refresh stores text only for a node that
		/// is mid-edit.
		/// </summary>
		private void PendingChangesAboutToRefresh(object sender, EventArgs e)
		{
			this.SaveTextViewRefreshing();
		}
		#endregion
		#region _textblock events

		private void _textBlock_Loaded(object sender, RoutedEventArgs e)
		{
			_textBlock.LayoutUpdated += _textBlock_LayoutUpdated;
		}

		private void _textBlock_LayoutUpdated(object sender, EventArgs e)
		{
			// Runs on every layout pass. Only one of the two elements is visible at a time, so the
			// visible one keeps focus while focus is inside this node.
			if (_textBlock.Visibility == Visibility.Visible && !_textBlock.IsFocused && this.IsKeyboardFocusWithin)
			{
				_textBlock.Focus();
			}
		}
		#endregion

		#region _textbox events
		private void _textBox_Loaded(object sender, RoutedEventArgs e)
		{
			_textBox.LayoutUpdated += _textBox_LayoutUpdated;
		}


		/// <summary>
		/// Unlike the text block version, this takes focus whenever the box is visible, without
		/// checking where focus is; it also retries resolving ChangeSetTag on each layout pass
		/// until one is found.
		/// </summary>
		private void _textBox_LayoutUpdated(object sender, EventArgs e)
		{
			if (_textBox.Visibility == Visibility.Visible && !_textBox.IsFocused)
			{
				_textBox.Focus();
			}

			this.SetChangeSetTag();
		}

		private void _textBox_TextChanged(object sender, TextChangedEventArgs e)
		{

		}

		/// <summary>
		/// A key event other than Esc or Return ends here unsaved; a routed event that is not a key
		/// event skips the key checks and goes straight to saving.
		/// </summary>
		private void _textBox_SaveText(object sender, RoutedEventArgs e)
		{

			if (!_textBox.IsVisible)
			{
				return; // only invoke the command when the textbox is visible
			}

			if (e is KeyEventArgs)
			{
				//allow the user to cancel the edit by pressing ESC
				if ((e as KeyEventArgs).Key == Key.Escape)
				{
					this.MakeNonEditable();
					// Copies the displayed comment back, so the typed text is discarded.
					_textBox.Text = _textBlock.Text;
					e.Handled = true;
					return;
				}
				else if ((e as KeyEventArgs).Key != Key.Return)
				{
					return;
				}
			}


			// Prefers the selected tree item above the event source, then falls back to any
			// enclosing item of this control.
			TreeViewItem tvitem = this.GetSelectedParentTreeViewItem(e.OriginalSource);
			//sometimes the originalsource is an inline run element in the textblock
			if (tvitem == null)
			{
				tvitem = this.GetParentTreeViewItem(this);
				if (tvitem == null)
				{
					return;
				}
			}


			//set the selected treeitem
			PCTreeItem item = tvitem.Header as PCTreeItem;

			EditInPlaceChangeSetCommentHandler handler = new EditInPlaceChangeSetCommentHandler(parentControl, item);
			handler.SaveComment(_textBox.Text);

			this.MakeNonEditable();
			e.Handled = true;

		}

		/// <summary>
		/// Selects the item and records the current text so the edit can be resumed after the tree
		/// is rebuilt.
		/// </summary>
		private void SaveTextViewRefreshing()
		{
			if (_textBox.IsVisible)
			{
				TreeViewItem tvitem = this.GetParentTreeViewItem(this);
				if (tvitem == null)
				{
					return;
				}
				tvitem.IsSelected = true;
				ChangeSetCommentEditManager.DefaultInstance.AddChangesetForCommentBeingEdited(ChangeSetTag, _textBox.Text);
			}
		}

		/// <summary>
		/// Undoes what SaveTextViewRefreshing recorded: it removes the stored entry, reselects the
		/// item and re-enters edit mode with the recovered text.
		/// </summary>
		public void ContinueEditNode(UserControl control, string enteredComment)
		{
			//remove edit node from persisting across refreshes
			ChangeSetCommentEditManager.DefaultInstance.RemoveChangesetForCommentBeingEdited(ChangeSetTag);


			//set the member for the treeview to update it
			this.parentControl = control;

			TreeViewItem tvitem = this.GetParentTreeViewItem(this);
			if (tvitem != null)
			{
				tvitem.IsSelected = true;
			}


			this.MakeEditable();

			_textBox.Text = enteredComment;
			// Puts the caret after the last character, for example at 12 for a 12-character
			// comment.
			_textBox.SelectionStart = _textBox.Text.Length;
		}


		//only set the changeset tag when the changeset editnode is visible
		public void SetChangeSetTag()
		{

			//check if the changeset tag already exists
			if (!String.IsNullOrEmpty(this.ChangeSetTag))
			{
				return;
			}

			// While no parent item or ChangeSetSyncDTO handle is found, the tag stays empty, so
			// the next layout pass of the text box tries again.
			TreeViewItem tvitem = this.GetParentTreeViewItem(this);
			if (tvitem == null)
			{
				return;
			}
			PCTreeItem item = tvitem.Header as PCTreeItem;



			if (item != null)
			{
				com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO node = item.FindHandleOfType<com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO>();
				if (node != null)
				{
					this.ChangeSetTag = node.ChangeSetItemId;
				}
			}
		}

		/// <summary>
		/// A click enters edit mode only when the enclosing tree item is selected and its items
		/// come from this control's DataContext.
		/// </summary>
		private void _textBlock_MakeEditable(object sender, MouseButtonEventArgs e)
		{

			if (!_textBlock.IsVisible)
			{
				return; // only invoke the command when the textblock is visible
			}

			TreeViewItem tvitem = this.GetSelectedParentTreeViewItem(e.OriginalSource);
			if (tvitem != null)
			{
				//don't let the edit node ruin multiple selections on the treeview or any other data
				if (tvitem.Items.SourceCollection != this.DataContext)
				{
					return;
				}
				// Expects the header to be a PCTreeItem whose handle is a ChangeSetSyncDTO.
				com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO handle = (tvitem.Header as PCTreeItem).Handle as com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO;
				_textBox.Text = handle.ChangeSetComment;
				this.MakeEditable();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Each time the box appears under a selected item, it reloads the comment from the handle
		/// and selects all of it so typing replaces it.
		/// </summary>
		private void _textBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (_textBox.IsVisible)
			{
				TreeViewItem tvitem = this.GetSelectedParentTreeViewItem(sender);
				if (tvitem == null)
				{
					return;
				}

				com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO handle = (tvitem.Header as PCTreeItem).Handle as com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO;
				_textBox.Text = handle.ChangeSetComment;

				//make the text editable when it is loaded
				_textBox.SelectAll();
				if (!_textBox.Focus())
				{
					// Focus can fail while the box is not yet ready for input, so it is requested
					// again at Input priority on the dispatcher.
					_textBox.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (ThreadStart)delegate ()
					{
						_textBox.Focus();
					});
				}
			}
		}

		/// <summary>
		/// Returns the nearest enclosing TreeViewItem only if it is selected, otherwise null.
		/// </summary>
		private TreeViewItem GetSelectedParentTreeViewItem(object child)
		{
			if (child == null || !(child is DependencyObject))
			{
				return null;
			}

			// A Run is a content element rather than a Visual, and VisualTreeHelper.GetParent
			// throws for such elements, so it is rejected here.
			if (child is Run)
			{
				return null;
			}


			// The source may itself be the selected item.
			if (child is TreeViewItem && (child as TreeViewItem).IsSelected)
			{
				return child as TreeViewItem;
			}

			DependencyObject parent = VisualTreeHelper.GetParent(child as DependencyObject);
			while (parent != null && !(parent is TreeViewItem))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}

			if (parent != null && parent is TreeViewItem && (parent as TreeViewItem).IsSelected)
			{
				return (parent as TreeViewItem) as TreeViewItem;
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region parentview events

		/// <summary>
		/// Same upward walk without the selection check; it starts at the parent, so the argument
		/// itself is never returned.
		/// </summary>
		private TreeViewItem GetParentTreeViewItem(object child)
		{
			if (child == null || !(child is DependencyObject))
			{
				return null;
			}

			DependencyObject parent = VisualTreeHelper.GetParent(child as DependencyObject);
			while (parent != null && !(parent is TreeViewItem))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}

			if (parent != null && parent is TreeViewItem)
			{
				return (parent as TreeViewItem) as TreeViewItem;
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region inline methods
		public void MakeNonEditable()
		{
			//make sure the events are added/removed only once !
			PendingChangesRefreshEventMediator.DefaultInstance.PendingChangesAboutToRefresh -= this.PendingChangesAboutToRefresh;

			_textBlock.Visibility = System.Windows.Visibility.Visible;
			// Hidden rather than Collapsed keeps the box's layout space, so the row does not
			// change size when switching.
			_textBox.Visibility = System.Windows.Visibility.Hidden;

			//remove the focus on the textbox and switch to the textblock
			_textBlock.Focus();
		}

		public void MakeEditable()
		{

			//make sure the events are added/removed only once !
			PendingChangesRefreshEventMediator.DefaultInstance.PendingChangesAboutToRefresh -= PendingChangesAboutToRefresh;
			PendingChangesRefreshEventMediator.DefaultInstance.PendingChangesAboutToRefresh += PendingChangesAboutToRefresh;

			// Making the box visible raises _textBox_IsVisibleChanged, which loads and selects the
			// comment.
			_textBlock.Visibility = System.Windows.Visibility.Hidden;
			_textBox.Visibility = System.Windows.Visibility.Visible;
			_textBox.Focus();

		}

		public void EditNode(UserControl control)
		{
			//set the member for the treeview to update it
			this.parentControl = control;

			this.MakeEditable();
		}

		/// <summary>
		/// Acts only when the drop target is this control and its item is an outgoing change set
		/// with both a component and a workspace ancestor.
		/// </summary>
		private void UserControl_Drop(object sender, DragEventArgs e)
		{

			if (this != sender)
			{
				//only drop on the node is allowed
				return;
			}

			TreeViewItem tvitem = this.GetParentTreeViewItem(sender);
			if (tvitem != null)
			{
				try
				{
					PCTreeItem item = tvitem.Header as PCTreeItem;
					PCTreeItemType type = item.Type;
					if (type == PCTreeItemType.OUTGOING_CHANGESET)
					{

						PCTreeItem componentItem = item.FindParent(PCTreeItemType.COMPONENT);
						PCTreeItem wsItem = item.FindParent(PCTreeItemType.WORKSPACE);

						if (componentItem == null || wsItem == null)
						{
							return;
						}

						IDataObject data = e.Data;
						com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO cs = item.Handle as com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO;
						com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO component = componentItem.Handle as com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO;
						com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO workspace = wsItem.Handle as com.ibm.team.filesystem.rest.client.sync.WorkspaceSyncDTO;

						if (cs != null && component != null)
						{
							List<string> workItems = new List<string>();
							if (cs.WorkItems != null)
							{
								// Each label becomes the text before its first colon. For example,
								// "123: Fix build" gives "123". A label with no colon or with a
								// non-numeric prefix gives "0".
								workItems.AddRange(cs.WorkItems.Select(wi => GetIdfromLabel(wi.Label).ToString()));
							}
							// Carries the repository URL, change set id, workspace id, the raw
							// drag data and the work item ids as strings.
							PCExternalDropToChangesetArgs args = new PCExternalDropToChangesetArgs(cs.RepositoryUrl, cs.ChangeSetItemId, workspace.WorkspaceItemId, data, workItems);

							ChangeSetWorkItemEventMediator.DefaultInstance.RaisePCExternalDropToChangesetHandler(this, args);
						}
					}
				}
				catch (NullReferenceException ex)
				{
					// A null reference anywhere in this chain is logged and the drop is ignored.
					RTCTrace.Exception(ex);
				}
			}
		}

		/// <summary>
		/// Int32.TryParse with its default style allows surrounding whitespace and a sign, so " 42
		/// : x" gives 42 and "-5: x" gives -5, while ": x" parses an empty prefix and gives 0.
		/// </summary>
		private int GetIdfromLabel(string label)
		{
			int id;
			if (!String.IsNullOrEmpty(label) && label.Contains(":") && Int32.TryParse(label.Substring(0, label.IndexOf(":")), out id))
			{
				return id;
			}
			else
			{
				return 0;
			}

		}

		#endregion

		#region user control events
		/// <summary>
		/// The mediator is a shared instance, so the node detaches when it leaves the tree and
		/// stops receiving refresh calls.
		/// </summary>
		private void _commentNode_Unloaded(object sender, RoutedEventArgs e)
		{
			//make sure the events are added/removed only once !
			PendingChangesRefreshEventMediator.DefaultInstance.PendingChangesAboutToRefresh -= this.PendingChangesAboutToRefresh;
		}

		#endregion

		/// <summary>
		/// Enter without Shift saves, and marking the key handled first stops the text box from
		/// receiving it; Shift+Enter is left to the text box.
		/// </summary>
		private void _textBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (Keyboard.IsKeyDown(Key.Return) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
			{
				e.Handled = true;
				this._textBox_SaveText(sender, e);
			}
		}
	}


	/// <summary>
	/// Flattens text for one-line display: tabs are removed and each Environment.NewLine becomes a
	/// space, so "a\r\n\tb" gives "a b" on Windows; null is passed through unchanged.
	/// </summary>
	public class MultilineConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				return value;
			}

			return value.ToString().Replace("\t", string.Empty).Replace(Environment.NewLine, " ");
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Conversion is one-way only, so a two-way binding through this converter fails on
			// write-back.
			throw new NotSupportedException();
		}
	}
}
