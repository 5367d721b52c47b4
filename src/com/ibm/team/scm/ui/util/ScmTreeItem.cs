/*
 * Models a tree node that wraps a handle object and derives its tooltip, icon and lock overlays
 * from that handle when it is a component, workspace or stream working copy. The constructor
 * computes the tooltip once. After that, the node listens to its own property changes and
 * recomputes the tooltip whenever Handle changes. Overlay and colour setters raise change
 * notifications for bound views. Become merges a refreshed node's overlays into this one. Search
 * helpers walk down the tree to find components by item id, or walk up to find the nearest
 * ancestor of a given type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.util
{
	public class ScmTreeItem : TreeItem, IRecalculableChildrenTATreeItem, IScmTreeItem
	{
		public static UserControl control = null;
		/// <summary>
		/// A single object shared by every instance; since it is a bare object it can only be
		/// recognised by reference.
		/// </summary>
		private static object streamsDummyHandle = new object();

		public static object StreamsDummyHandle
		{
			get
			{
				return streamsDummyHandle;
			}
		}

		/// <summary>
		/// ARGB hex string exposed through GrayOutColor, for callers to assign to DisplayNameColor.
		/// </summary>
		private const String COLOR_GRAYED = "#FFA9A9A9";  // gray color
		private ScmTreeItemType type;

		/// <summary>
		/// SetTooltip sets only Overlay2, for locks and project-area components; Overlay1 and
		/// Overlay4 change only through their setters or Become.
		/// </summary>
		private System.Uri overlay2;
		private System.Uri overlay1;
		private System.Uri overlay4;

		//  Used to gray out displayed name of items when appropriate, after updates which completely change the structure of the SCM Explorer.
		private string displayNameColor;
		/// <summary>
		/// Lazily cached theme window-text colour string that DefaultDisplayNameColor fills on
		/// first use.
		/// </summary>
		private String windowTextKeyBrush;
		
		public ScmTreeItem(String name, ScmTreeItemType type, object ohandle)
			: this(name, type, null, ohandle)
		{
		}

		public ScmTreeItem(String strname, ScmTreeItemType scmTreeItemType, TreeItem parent, object ohandle)
			: base(strname, ScmTreeItemUtil.GetIconUri(scmTreeItemType), parent, ohandle)
		{
			// Type is stored before SetTooltip runs, because SetTooltip branches on it; the
			// handler is attached afterwards, so the initial tooltip comes from this explicit
			// call.
			this.type = scmTreeItemType;
			ScmTreeItemUtil.SetSortAttribute(this);
			this.SetTooltip();
			PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ScmTreeItem_PropertyChanged);
		}

		// This methods sets the tooltip for the current item
		public void SetTooltip()
		{
			// Name stays the tooltip for any other type, or when the handle is not the expected
			// working copy.
			string tooltip = this.Name;
			if (type == ScmTreeItemType.COMPONENT)
			{
				ComponentWorkingCopy wc = this.Handle as ComponentWorkingCopy;
				if (wc != null)
				{
					String compName = wc.Name;
					String baselineInfo = String.Empty;
					// baselineInfo stays empty when there is no baseline name; IsAtBaseline
					// chooses the non-dirty or dirty format, and both receive BaselineId then
					// BaselineName.
					if (wc.BaselineName != null && !String.Empty.Equals(wc.BaselineName))
					{
						baselineInfo = String.Format(wc.IsAtBaseline ? SCMUILibraryResources.COMPONENT_NON_DIRTY_TOOLTIP : SCMUILibraryResources.COMPONENT_DIRTY_TOOLTIP,
								wc.BaselineId, wc.BaselineName);                        
					}
					String userName = wc.GetLockedByUserName();
					
					// A lock shows a blue overlay when the logged-in user holds it and an orange
					// one otherwise; no lock clears Overlay2.
					if (userName != null)
					{
                        if (wc.IsLockedByLoggedInUser())
                        {
                            Overlay2 = SCMImageCollection.GetImageUri("lock_blue_ovr.gif");
                        }
                        else
                        {
                            Overlay2 = SCMImageCollection.GetImageUri("lock_orange_ovr.gif");
                        }
                    }
                    else
                    {
						Overlay2 = null;
					}

					// Tooltip choice: an owner gives the visibility format with no baseline or
					// lock text; with no owner, a lock gives the baseline-and-lock format, and
					// otherwise only the baseline format is used.
					ComponentOwnerWorkingCopy owner = wc.Owner;
					if (owner != null)
					{
						String ownerName = owner.OwnerName;
						String visibility = SCMUILibraryResources.VALUE_UNKNOWN;
						if (FilesystemClient.TEAM_AREA.Equals(owner.OwnerType))
						{
                            this.Icon = ScmTreeItemUtil.GetIconUri("teamcompnt_obj.gif");
						}
						else if (FilesystemClient.PROJECT_AREA.Equals(owner.OwnerType))
						{
                            this.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
                            // This replaces any lock overlay set above, so a locked project-area
                            // component shows the project overlay.
                            Overlay2 = ScmTreeItemUtil.GetIconUri("projcompnt_ovr.gif"); 
						}
						// The structured Visibility is preferred, then the DisplayVisibility text,
						// and otherwise the unknown value.
						if (wc.Visibility != null)
						{
							visibility = VisibilityUtils.GetDisplayStringForVisibility(wc.Visibility, wc.GetDefersToNameForVisibility());
						}
						else if (!String.IsNullOrEmpty(wc.DisplayVisibility))
						{
							visibility = wc.DisplayVisibility;
						}
						tooltip = String.Format(SCMUILibraryResources.COMPONENT_TOOLTIP_WITH_VISIBILITY, compName, ownerName, visibility);
					}
					else if (userName != null)
					{
						tooltip = String.Format(SCMUILibraryResources.COMPONENT_TOOLTIP_WITH_BASELINE_AND_LOCK, compName, baselineInfo, userName);
					}
					else
					{
						tooltip = String.Format(SCMUILibraryResources.COMPONENT_TOOLTIP_WITH_BASELINE, compName, baselineInfo);
					}
				}
			}
			else if (type == ScmTreeItemType.WORKSPACE)
			{
				WorkspaceWorkingCopy wc = this.Handle as WorkspaceWorkingCopy;
				if (wc != null)
				{
					String repo = wc.Parent.ConnectionInfo.RepositoryURI;
					String user = SCMUILibraryResources.VALUE_UNKNOWN;
					String visibility = SCMUILibraryResources.VALUE_UNKNOWN;
					String desc = wc.DTO.Description;
					
					// The user shown is the contributor currently logged in to the workspace's
					// repository, not one read from the workspace itself.
					Contributor owneruser = TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(wc.Parent);
					if (owneruser != null)
					{
						user = owneruser.Name;
					}
					var workspaceVisibility = wc.WorkspaceVisibility;
					if (workspaceVisibility != null)
					{
						visibility = VisibilityUtils.GetDisplayStringForVisibility(workspaceVisibility.Visibility, workspaceVisibility.OptionalDeferToName);
					}
					tooltip = String.Format(SCMUILibraryResources.WORKSPACE_TOOLTIP_WITH_VISIBILITY_DESCRIPTION, 
							new object[] { this.Name, repo, user, visibility, desc });
				}
			}
			else if (type == ScmTreeItemType.STREAM)
			{
				StreamWorkingCopy wc = this.Handle as StreamWorkingCopy;
				if (wc != null)
				{
					string repo = wc.Repository.ConnectionInfo.RepositoryURI;
					string owner = SCMUILibraryResources.VALUE_UNKNOWN;
					string visibility = SCMUILibraryResources.VALUE_UNKNOWN;
					string desc = wc.DTO.Description;
					// The team area name is preferred over the project area name; with neither,
					// the owner stays unknown.
					if (wc.ParentTeamArea != null)
					{
						owner = wc.ParentTeamArea.Name;
					}
					else if (wc.ParentProjectArea != null)
					{
						owner = ((ProcessAreaDTO)wc.ParentProjectArea.DTO).Name;
					}
					var streamVisibility = wc.StreamVisibility;
					if (streamVisibility != null)
					{
						// The stream's own defer-to name is used first, and
						// GetVisibilityDefersToName only when that is null.
						String optionalDefersToContextName = streamVisibility.OptionalDeferToName ?? wc.GetVisibilityDefersToName();
						visibility = VisibilityUtils.GetDisplayStringForVisibility(streamVisibility.Visibility, optionalDefersToContextName);
					}

					// show a lock if it is locked
					String lockedByName = wc.getLockedByUserName();
					
					// The same blue/orange lock rule applies as for components; the locked format
					// adds the locker's name as a sixth argument.
					if (lockedByName != null)
                    {
                        if (wc.IsLockedByLoggedInUser())
                        {
                            Overlay2 = SCMImageCollection.GetImageUri("lock_blue_ovr.gif");
                        }
                        else
                        {
                            Overlay2 = SCMImageCollection.GetImageUri("lock_orange_ovr.gif");
                        }
                        tooltip = String.Format(SCMUILibraryResources.STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION_LOCKED_BY,
                                new object[] { this.Name, repo, owner, visibility, desc, lockedByName });
                    }
					else
					{
						Overlay2 = null;
						tooltip = String.Format(SCMUILibraryResources.STREAM_TOOLTIP_WITH_VISIBILITY_DESCRIPTION,
								new object[] { this.Name, repo, owner, visibility, desc });
					}
				}
			}
			this.Tooltip = tooltip;
		}

		private string DefaultDisplayNameColor
		{
			get
			{
				// IsNullOrEmpty means an empty theme result is fetched again on the next read
				// rather than cached.
				if (String.IsNullOrEmpty(windowTextKeyBrush))
				{
					windowTextKeyBrush = ClientEnvironment.ThemeManager.GetWindowTextString();
				}
				return windowTextKeyBrush;
			}
		}

		public string DisplayNameColor
		{
			get
			{
				// The first read stores the theme default in the field, so later theme changes do
				// not reach it; assigning null brings the default back on the next read. The
				// default is stored without raising a notification.
				return displayNameColor ?? (displayNameColor = DefaultDisplayNameColor);
			}
			set
			{
				displayNameColor = value;
				this.OnPropertyChanged("DisplayNameColor");
			}
		}

		public static string GrayOutColor
		{
			get
			{
				return COLOR_GRAYED;
			}
		}

		public ScmTreeItemType Type
		{
			get
			{
				return this.type;
			}
		}

		public System.Uri Overlay1
		{
			get
			{
				return this.overlay1;
			}
			set
			{
				overlay1 = value;
				OnPropertyChanged("Overlay1");
			}
		}

		public System.Uri Overlay2
		{
			get
			{
				return this.overlay2;
			}
			set
			{
				overlay2 = value;
				OnPropertyChanged("Overlay2");
			}
		}

		public System.Uri Overlay4
		{
			get
			{
				return this.overlay4;
			}
			set
			{
				overlay4 = value;
				OnPropertyChanged("Overlay4");
			}
		}

		/// <summary>
		/// Merges a refreshed node into this one. The base decides changes to shared state, then
		/// each overlay that differs by value is copied and counts as a change. Example: same
		/// Overlay2 but a new Overlay1 raises one notification and returns true. A candidate that
		/// is not an ScmTreeItem yields only the base result.
		/// </summary>
		public override bool Become(TreeItem candidate)
		{
			bool changed = base.Become(candidate);
			ScmTreeItem scmCandidate = candidate as ScmTreeItem;
			if (scmCandidate != null)
			{
				if (!object.Equals(this.Overlay2, scmCandidate.Overlay2))
				{
					changed = true;
					this.Overlay2 = scmCandidate.Overlay2;
				}
				if (!object.Equals(this.Overlay1, scmCandidate.Overlay1))
				{
					changed = true;
					this.Overlay1 = scmCandidate.Overlay1;
				}
				if (!object.Equals(this.Overlay4, scmCandidate.Overlay4))
				{
					changed = true;
					this.Overlay4 = scmCandidate.Overlay4;
				}
			}
			return changed;
		}

		//Used by the Invoker PopupMenu to find all the matched components to the given item Id
		public List<ScmTreeItem> FindAllChildComponentsMatchingId(string itemId)
		{
			// isFolder is false only for component-folder handles, so the !isFolder branch below
			// handles folders.
			bool isFolder = !(this.Handle is ComponentFolderWorkingCopy);
			List<ScmTreeItem> items = new List<ScmTreeItem>();
			// Any other handle type returns an empty list.
			if ((this.Handle is WorkspaceWorkingCopy) || (this.Handle is StreamWorkingCopy) || (this.Handle is ComponentFolderWorkingCopy))
			{
				if (!isFolder)
				{
					//case 1: for a component folder, only its direct children are searched, and only the first match is taken.
					foreach (TreeItem item in this.Items)
					{
						if (item.Handle is ComponentWorkingCopy)
						{
							ComponentWorkingCopy comp = item.Handle as ComponentWorkingCopy;
							if (comp.ItemId.Equals(itemId))
							{
								items.Add(item as ScmTreeItem);
								// Only the first matching direct child is taken.
								break;
							}
						}
					}
				}
				else
				{
					//case 2: for a workspace or stream, we recursively navigate the children looking for components or subfolders.
					RecursivelyFindComponentsInHierarchy(this, itemId, items);
				}
			}
			return items;
		}

		// recursively finds all components that match ID within the hierarchy.
		private void RecursivelyFindComponentsInHierarchy(ScmTreeItem parent, string itemId, List<ScmTreeItem> matches)
		{
			// Children that are not ScmTreeItem arrive here as null from the cast and end their
			// branch.
			if (parent == null)
			{
				return;
			}
			if (parent.Items != null && parent.Items.Count > 0)
			{
				// Each level adds at most its first matching child, then descends into every
				// child, including that match. Example: a workspace holding component C and folder
				// F that also holds C yields two matches.
				foreach (TreeItem item in parent.Items)
				{
					if (item.Handle is ComponentWorkingCopy && ((item.Handle as ComponentWorkingCopy).ItemId.Equals(itemId)))
					{
						matches.Add(item as ScmTreeItem);
						break;
					}
				}
				foreach (TreeItem item in parent.Items)
				{
					RecursivelyFindComponentsInHierarchy(item as ScmTreeItem, itemId, matches);
				}
			}
		}

		// finds this item or the nearest parent matching targetType, or returns null.
		public ScmTreeItem FindParentOfType(ScmTreeItemType targetType)
		{
			// Starts from this node, so a node of the target type returns itself; the walk stops
			// at a parent that is not an ScmTreeItem.
			ScmTreeItem current = this;
			while (current != null && current.Type != targetType)
			{
				current = current.Parent as ScmTreeItem;
			}
			if (current == null || current.Type != targetType) { return null; }
			return current;
		}
		
		void ScmTreeItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only Handle triggers a recompute; SetTooltip raises other property names, so this
			// cannot recurse.
			if ("Handle".Equals(e.PropertyName))
			{
				this.SetTooltip();
			}
		}

		protected override void NameChanged()
		{
			// Renaming can change the sort position, so the sort attribute is recomputed.
			ScmTreeItemUtil.SetSortAttribute(this);
		}
	}
}
