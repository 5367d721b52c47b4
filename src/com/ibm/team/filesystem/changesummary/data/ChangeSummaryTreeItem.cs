/*
 * A node in the change summary tree that wraps one data entry and works out its display text, icon
 * and first overlay from the entry's type when it is built. The node is itself an observable
 * collection of child nodes, so nodes nest to form the tree. Each bindable property setter raises
 * PropertyChanged through the explicitly implemented INotifyPropertyChanged event, so a data
 * template stays in step with it. CompareTo orders sibling nodes by the length of Name only.
 */
using System;
using System.ComponentModel;
using System.Text;

using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.changesummary.data
{
	public class ChangeSummaryTreeItem : WorkerThreadObservableCollection<ChangeSummaryTreeItem>, IComparable, INotifyPropertyChanged
	{
		public bool EnableOpenInCompareEditorMenuItem
		{ 
			get { return true; }
		}
		
		private bool m_bIsExpanded = false;
		/// <summary>
		/// The setter raises the change notification on every assignment, even when the value does
		/// not change.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				return m_bIsExpanded;
			}
			set
			{
				m_bIsExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}

		#region The column that bines to the Icon of the display (DataTemplate)
		private System.Uri m_icon = null;
		public System.Uri Icon
		{
			get { return m_icon; }
			set { m_icon = value;
				OnPropertyChanged("Icon");
			}
		}

		private string m_name = null;
		public string Name
		{
			get { return m_name; }
			set { m_name = value;
				OnPropertyChanged("Path");
			}
		}

		public string ToolTip
		{
			get { return string.Empty; }
		}

		private string m_property1 = null;
		public string Property1
		{
			get { return m_property1; }
			set { m_property1 = value;
				OnPropertyChanged("Property1");
			}
		}

		private string m_property2 = null;
		public string Property2
		{
			get { return m_property2; }
			set { m_property2 = value;
				OnPropertyChanged("Property2");
			}
		}

		private System.Uri m_underlay = null;
		public System.Uri Underlay
		{
			get { return m_underlay; }
			set { m_underlay = value;
				OnPropertyChanged("Underlay");
			}
		}

		private System.Uri m_overlay1 = null;
		public System.Uri Overlay1
		{
			get { return m_overlay1; }
			set { m_overlay1 = value;
				OnPropertyChanged("Overlay1");
			}
		}

		private System.Uri m_overlay2 = null;
		public System.Uri Overlay2
		{
			get { return m_overlay2; }
			set { m_overlay2 = value;
				OnPropertyChanged("Overlay2");
			}
		}
		#endregion

		#region Attrubites of a TreeItem
		// Store the object that created this TreeItem in a way that
		// maintains a type-agnostic interface.
		private object m_handle = null;
		public object Handle { get { return m_handle; } }

		private ChangeSummaryTreeItem m_parent = null;
		#endregion

		/// <summary>
		/// Name, Icon and Overlay1 are computed once here from the handle, so later changes to the
		/// entry are not shown unless these properties are set again. Only ChangeSummaryItemEntry
		/// handles get an Overlay1; for any other handle it stays null.
		/// </summary>
		public ChangeSummaryTreeItem(ChangeSummaryTreeItem parent, object handle)
		{
			// Save parameters...
			m_parent = parent;
			m_handle = handle;

			// Initialize our member fields...
			Name = GetItemText(handle);
				
			Icon = ImagePool.GetImageUri(GetDefaultIcon(handle));
			if (handle is ChangeSummaryItemEntry)
				Overlay1 = ImagePool.GetImageUri(GetOverlay1Icon(handle));
		}

		/// <summary>
		/// Only the lengths of Name are compared, so "abc" and "xyz" compare equal (0) and "ab"
		/// sorts before "abc". A non-node argument makes the cast throw.
		/// </summary>
		public int CompareTo(Object obj)
		{
			ChangeSummaryTreeItem b = (ChangeSummaryTreeItem)obj;
			if (Name.Length < b.Name.Length)
			{
				return -1;
			}
			else if (Name.Length == b.Name.Length)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}

		#region INotifyPropertyChanged Event
		protected override event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Handlers added through the interface, as WPF binding does, are forwarded to the
		/// protected override event, which is the one OnPropertyChanged raises.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { PropertyChanged += value; }
			remove { PropertyChanged -= value; }
		}

		protected void OnPropertyChanged(string propertyName)
		{
			// The event is null while nothing has subscribed, so raising it without this check
			// would throw.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// A component shows its DisplayText, a parent entry shows its Path, and an item entry
		/// shows its Name or FallbackName, possibly followed by an annotation. A null handle or any
		/// other type gives an empty string.
		/// </summary>
		private string GetItemText(object item)
		{
			if (item == null)
			{
				return string.Empty;
			}
			
			StringBuilder sText = new StringBuilder("");
			if (item is ChangeSummaryComponentEntry)
			{
				ChangeSummaryComponentEntry componentEntry = item as ChangeSummaryComponentEntry;
				sText.Append(componentEntry.DisplayText);
			}
			else if (item is ChangeSummaryParentEntry)
			{
				ChangeSummaryParentEntry parentEntry = item as ChangeSummaryParentEntry;
				sText.Append(parentEntry.Path);
			}
			else if (item is ChangeSummaryItemEntry)
			{
				ChangeSummaryItemEntry itemEntry = item as ChangeSummaryItemEntry;
				String annotationText = string.Empty;

				// An entry with no Path never gets a move annotation. Its text is just Name, or
				// FallbackName when Name is empty.
				if (string.IsNullOrEmpty(itemEntry.Path) == true)
				{
					// The file entry has end level of a DataTreeItem, the entry contains a file
					if (string.IsNullOrEmpty(itemEntry.Name))
					{
						sText.Append(itemEntry.FallbackName);
					}
					else
					{
						sText.Append(itemEntry.Name);
					}
				}
				else
				{
					if (string.IsNullOrEmpty(itemEntry.Name))
					{
						// This is an item that has been deleted or otherwise removed from the filesystem
						sText.Append(itemEntry.FallbackName);
					}
					else
					{
						// If both the name and the parent id differ, the annotation shows
						// SourcePath+SourceName. If only the name differs, it shows SourceName. If
						// only the parent id differs, it shows SourcePath.
						if (string.Compare(itemEntry.Name, itemEntry.SourceName) != 0)
						{
							if (string.Compare(itemEntry.PathItemId, itemEntry.SourcePathItemId) != 0)
							{
								sText.Append(itemEntry.Name);
								annotationText = string.Format(ChangeSummaryViewResources.Annotation_Moved_Changesets, itemEntry.SourcePath+itemEntry.SourceName);
							}
							else
							{
								sText.Append(itemEntry.Name);
								annotationText = string.Format(ChangeSummaryViewResources.Annotation_Moved_Changesets, itemEntry.SourceName);
							}
						}
						else if (string.Compare(itemEntry.PathItemId, itemEntry.SourcePathItemId) != 0)
						{
							sText.Append(itemEntry.Name);
							annotationText = string.Format(ChangeSummaryViewResources.Annotation_Moved_Changesets, itemEntry.SourcePath);
						}
						else
						{
							sText.Append(itemEntry.Name);
						}
					}
				}

				// The disjoint annotation replaces any move annotation. For example, an incomplete
				// entry with 3 review entries gets the disjoint format filled with 3. An entry
				// with only one review entry keeps its move text.
				if (itemEntry.IsIncomplete && itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length > 1)
				{
					annotationText = string.Format(ChangeSummaryViewResources.Annotation_Disjoint_Changesets, itemEntry.ReviewEntries.Length);
				}

				if (string.IsNullOrEmpty(annotationText) == false)
				{
					// The annotation is appended right after the name, so any separator has to
					// come from the resource format string.
					sText.Append(annotationText);
				}
			}
			return sText.ToString();
		}

		/// <summary>
		/// Returns an image file name that ImagePool turns into a URI. An item entry with no
		/// ItemHandle, or of a type other than folder or symlink, gets the file icon.
		/// </summary>
		private string GetDefaultIcon(object handle)
		{
			if (handle == null)
			{
				return null;
			}
			else if (handle is ChangeSummaryComponentEntry)
			{
				return "component_obj.gif";
			}
			else if (handle is ChangeSummaryParentEntry)
			{
				return "folder_obj.gif";
			}
			else if (handle is ChangeSummaryItemEntry)
			{
				ChangeSummaryItemEntry entry = handle as ChangeSummaryItemEntry;
				if (entry.ItemHandle != null && string.Compare(entry.ItemHandle.ItemType, ChangeSummaryUtil.ITEM_TYPE_FOLDER) == 0)
				{
					return "folder_obj.gif";
				}
				else if (entry.ItemHandle != null && entry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_SYMLINK))
				{
					return "symbolic_link.gif";
				}
				else
				{
					return "file_obj.gif";
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The checks run in order: an incomplete entry shows dirty, an entry with no final state
		/// shows delete, and an entry with no initial state shows add. An entry that has both
		/// states gets no overlay.
		/// </summary>
		private string GetOverlay1Icon(object handle)
		{
			if (handle == null)
			{
				return null;
			}
			else if (handle is ChangeSummaryItemEntry)
			{
				ChangeSummaryItemEntry entry = handle as ChangeSummaryItemEntry;
				if (entry.IsIncomplete)
				{
					return "overlay_change_dirty.gif";
				}
				else if (string.IsNullOrEmpty(entry.EstimatedFinalState))
				{
					return "overlay_change_delete.gif";
				}
				else if (string.IsNullOrEmpty(entry.EstimatedInitialState))
				{
					/// <para>When there is only one change contribution and the base state is null, it indicates that a merge event happened:
					/// one of the merges may already exist in the repo, so another merge might have a null base state.
					/// we do not want to display the 'new resource'-icon.</para>
					if (entry.ReviewEntries == null)
						return null;
					// With exactly one review entry that carries merge states, the add overlay is
					// suppressed. With two or more review entries, add is shown even when merge
					// states exist.
					if (entry.ReviewEntries.Length == 1)
					{
						if (entry.ReviewEntries[0].MergeStates != null && entry.ReviewEntries[0].MergeStates.Length > 0)
						{
							return null;
						}
					}
					return "overlay_change_add.gif";
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}
	}
}
