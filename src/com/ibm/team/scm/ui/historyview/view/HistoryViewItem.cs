/*
 * Holds the display state of one row in the history view and reports changes to bound controls.
 * Most settable properties raise PropertyChanged with their own name; the rest are computed from
 * the merge entry, version data, theme and wrapper. VersionId picks a long or short id from client
 * options, or falls back to a deleted-version text. FontStyle and FontColor set bold text or the
 * conflict color for rows that are current or are conflict points.
 */
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.util;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace com.ibm.team.scm.ui.historyview.view
{
	/// <summary>
	/// Represents an item in the history view.
	/// </summary>
	public class HistoryViewItem : INotifyPropertyChanged
	{
		public ScmHistoryEntry MergeEntry { get { return mergeEntry; } set { mergeEntry = value; OnPropertyChanged("MergeEntry"); } }
		private ScmHistoryEntry mergeEntry;

		public string Comment { get { return comment; } set { comment = value; OnPropertyChanged("Comment"); } }
		private string comment;

		public string Description { get { return description; } set { description = value; OnPropertyChanged("Description"); } }
		private string description;

		public Uri CommentImage { get { return commentImage; } set { commentImage = value; OnPropertyChanged("CommentImage"); } }
		private Uri commentImage;

		public string Creator { get { return creator; } set { creator = value; OnPropertyChanged("Creator"); } }
		private string creator;

		public string CreationTime { get { return creationTime; } set { creationTime = value; OnPropertyChanged("CreationTime"); } }
		private string creationTime;

		public string AddedBy { get { return addedBy; } set { addedBy = value; OnPropertyChanged("AddedBy"); } }
		private string addedBy;

		public string AddedTime { get { return addedTime; } set { addedTime = value; OnPropertyChanged("AddedTime"); } }
		private string addedTime;

		/// <summary>
		/// Setting this raises no PropertyChanged, so bound VersionId text does not update by
		/// itself.
		/// </summary>
		public ScmVersionableIdentifier VersionDto { get; set; }

		public string VersionId
		{
			get
			{
				if (VersionDto != null)
				{
					// Falls back to the short id when no identifier options are configured on the
					// client.
					return ScmClient.DefaultInstance.VersionIdentifierOptions != null && ScmClient.DefaultInstance.VersionIdentifierOptions.ShowFullVersionId ? VersionDto.LongVersionId : VersionDto.ShortVersionId;
				}
				else if (IsVersionDeleted())
				{
					return ScmUIHistoryViewResources.DeletedVersionInHistoryText;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Also raises no change notification; FontStyle reads it only when that property is
		/// evaluated.
		/// </summary>
		public bool IsCurrent { get; set; }

		private bool IsConflictPoint
		{
			get
			{
				return MergeEntry is ScmHistoryEntry2 && (MergeEntry as ScmHistoryEntry2).ConflictPoint;
			}
		}

		public string FontStyle
		{
			get
			{
				// A row is bold when it is the current entry or a conflict point; conflict points
				// also get the conflict color from FontColor.
				if (IsCurrent || IsConflictPoint)
				{
					return "Bold";
				}
				else
				{
					return "Normal";
				}
			}
		}

		public SolidColorBrush FontColor
		{
			get {
			if (IsConflictPoint)
			{
					return ClientEnvironment.ThemeManager.GetSolidColorForConflict();
			}
			return ClientEnvironment.ThemeManager.GetSolidColorForWindowText();
			}
		}

		public bool IsSelected { get { return isSelected; } set { isSelected = value; OnPropertyChanged("IsSelected"); } }
		private bool isSelected;

		public Wrapper Wrapper { get; set; }

		/// <summary>
		/// Setting this raises a notification named ToolTip, not ToolTipChanged, so bindings
		/// re-read the tooltip computed from Wrapper.
		/// </summary>
		public bool ToolTipChanged { get { return tooltipChanged; } set { tooltipChanged = value; OnPropertyChanged("ToolTip"); } }
		private bool tooltipChanged;

		public string ToolTip
		{
			get
			{
				return ChangeSetUtil.GetToolTip(Wrapper);
			}
		}

		protected event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The explicit interface event forwards to the protected event, so outside code subscribes
		/// through INotifyPropertyChanged while OnPropertyChanged raises it.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				PropertyChanged += value;
			}
			remove
			{
				PropertyChanged -= value;
			}
		}

		/// <summary>
		/// Deleted means the entry is an ScmHistoryEntry2 with no usable short version id and no
		/// after state. A null identifier with a null AfterStateId gives true, while an empty short
		/// id with AfterStateId set gives false. Other entry types are never treated as deleted.
		/// </summary>
		private bool IsVersionDeleted()
		{
			if (MergeEntry is ScmHistoryEntry2)
			{
				var scmHistoryEntry = MergeEntry as ScmHistoryEntry2;
				var isVersionIdUnavailable = scmHistoryEntry.VersionIdentifier == null || string.IsNullOrEmpty(scmHistoryEntry.VersionIdentifier.ShortVersionId);
				return isVersionIdUnavailable && scmHistoryEntry.AfterStateId == null;
			}
			return false;
		}
	}
}
