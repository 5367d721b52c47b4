/*
 * Provides tree nodes for the sandbox history view, and helpers that pick their icons and compute
 * their sort keys. Every constructor chains to the six-argument one. That constructor sets the
 * type, day count and group flag before SetSortAttribute reads them. It also copies the last-used
 * time when the handle is a SandboxWorkingCopy. SetCurrent switches an item's icon between the
 * current-sandbox image and the plain sandbox image.
 */
using System;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    public class SandboxHistoryTreeItem : TreeItem
    {
        private System.Uri overlay1;
        /// <summary>
        /// Setting this raises OnPropertyChanged with the property's name. The string must stay
        /// equal to the property name for listeners to pick up the change.
        /// </summary>
        public Uri Overlay1
        {
            get
            {
                return this.overlay1;
            }
            set
            {
                this.overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }
        public SandboxHistoryTreeItemType Type { get;  set; }
        public string LastAccessedTime { get; set; }
        public int LastAccessedDaysAgo { get; set; }
        public bool OlderThanGroup { get; set; }

        /// <summary>
        /// Used for plain items: day count -1 and not an older-than group.
        /// </summary>
        public SandboxHistoryTreeItem(string displayName, SandboxHistoryTreeItemType type, TreeItem parent, object ohandle)
            : this(displayName, type, -1, false, parent, ohandle)
        {
        }

        public SandboxHistoryTreeItem(string displayName, SandboxHistoryTreeItemType type, int days, TreeItem parent, object ohandle)
            : this(displayName, type, days, false, parent, ohandle)
        {
        }

        public SandboxHistoryTreeItem(string name, SandboxHistoryTreeItemType itemType, int days, bool olderThanGroup, TreeItem parent, object ohandle)
            : base(name, SandboxHistoryTreeItemUtil.GetIconUri(itemType), parent, ohandle)
        {
            Type = itemType;
            LastAccessedDaysAgo = days;
            OlderThanGroup = olderThanGroup;
            // Folders pass a null handle, so their LastAccessedTime stays null.
            if (ohandle != null && (ohandle is SandboxWorkingCopy))
            {
                LastAccessedTime = (ohandle as SandboxWorkingCopy).LastUsedTime;
            }
            SandboxHistoryTreeItemUtil.SetSortAttribute(this);
        }

        /// <summary>
        /// Only the icon is replaced; Type and the sort key stay as they were.
        /// </summary>
        public void SetCurrent(bool current)
        {
            if (current)
            {
                Icon = SCMImageCollection.GetImageUri(SCMImageCollection.CURRENT_SANDBOX_ICON);
            }
            else
            {
                Icon = SCMImageCollection.GetImageUri("sandbox_obj.gif");
            }
        }
    }

    public class SandboxHistoryTreeItemUtil
    {
        /// <summary>
        /// Root folders and day folders share the history icon. Items and any other type get the
        /// plain sandbox icon.
        /// </summary>
        public static Uri GetIconUri(SandboxHistoryTreeItemType type)
        {
            string iconName;
            switch (type)
            {
                case SandboxHistoryTreeItemType.SANDBOX_HISTORY_ROOT_FOLDER:
                case SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER:
                    iconName = "sandbox-history_obj.gif";
                    break;
                case SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM:
                    iconName = "sandbox_obj.gif";
                    break;
                default:
                    iconName = "sandbox_obj.gif";
                    break;
            }
            return SCMImageCollection.GetImageUri(iconName);
        }

        public static Uri GetIconUri(string iconName)
        {
            return SCMImageCollection.GetImageUri(iconName);
        }

        /// <summary>
        /// Each key starts with a group digit: 1 for items, 2 for day folders, 3 for older-than
        /// folders. Compared as strings, all items therefore come first. A folder key appends its
        /// day count, so Yesterday with 0 gives "20" and the older-than-three folder gives "33".
        /// Root folders, and items whose handle is not a SandboxWorkingCopy, get no key here.
        /// </summary>
        public static void SetSortAttribute(SandboxHistoryTreeItem sandboxHistoryTreeItem)
        {
            switch (sandboxHistoryTreeItem.Type)
            {
                case SandboxHistoryTreeItemType.SANDBOX_HISTORY_FOLDER:
                   if(!sandboxHistoryTreeItem.OlderThanGroup)
                   {
                        sandboxHistoryTreeItem.GroupOrder = "2";
                        sandboxHistoryTreeItem.SortAttribute = sandboxHistoryTreeItem.GroupOrder + sandboxHistoryTreeItem.LastAccessedDaysAgo.ToString();
                   }
                    else
                    {
                        sandboxHistoryTreeItem.GroupOrder = "3";
                        sandboxHistoryTreeItem.SortAttribute = sandboxHistoryTreeItem.GroupOrder + sandboxHistoryTreeItem.LastAccessedDaysAgo.ToString();
                    }
                    break;
                case SandboxHistoryTreeItemType.SANDBOX_HISTORY_ITEM:
                    if (sandboxHistoryTreeItem.Handle is SandboxWorkingCopy)
                    {
                        sandboxHistoryTreeItem.GroupOrder = "1";
                        // LastUsedTime must be a string holding a long in the same
                        // DateTime.ToBinary encoding. Otherwise long.Parse throws during
                        // construction. The difference between the two values is zero-padded to
                        // 19 digits, so the keys sort by elapsed time, most recent first.
                        long usedTime = long.Parse((sandboxHistoryTreeItem.Handle as SandboxWorkingCopy).LastUsedTime);
                        // For a UTC time, ToBinary puts the ticks in the low bits under the same
                        // kind flag, so subtracting two such values leaves the elapsed ticks.
                        // Example: a sandbox used one hour ago gives 36,000,000,000 ticks. Its key
                        // is "1", then "0000000036000000000", then the name.
                        long currentTime = DateTime.UtcNow.ToBinary();
                        long timeDifference = currentTime - usedTime;
                        sandboxHistoryTreeItem.SortAttribute = sandboxHistoryTreeItem.GroupOrder + timeDifference.ToString("D19") + sandboxHistoryTreeItem.Name;
                    }
                    break;

            }
        }
    }
}
