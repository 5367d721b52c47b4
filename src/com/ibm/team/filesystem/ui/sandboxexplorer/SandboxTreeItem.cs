/*
 * Models one node of the sandbox explorer tree on top of the base TreeItem. Its static GetIcon
 * chooses the node icon from its type, and the constructors pass that icon to the base
 * constructor. Every property setter raises OnPropertyChanged with the property's name, so bound
 * views refresh. Setting FullName also recomputes the base tooltip from it. GroupAndName is the
 * display name with a one-character prefix that places folders ahead of other nodes when ordered
 * as a string.
 */
using System;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public class SandboxTreeItem : TreeItem {
        /// <summary>
        /// These icon URIs are resolved once and shared by every item; GetIcon returns one of the
        /// three.
        /// </summary>
        private static Uri folderIcon = SCMImageCollection.GetImageUri("folder_obj.gif");
        private static Uri fileIcon = SCMImageCollection.GetImageUri("file_obj.gif");
        private static Uri sandboxIcon = SCMImageCollection.GetImageUri("sandbox_obj.gif");


        private SandboxTreeItemType type;

        private bool expanded;
        private bool selected;

        private Uri overlay1;
        private Uri overlay2;
        private Uri overlay3;
        private Uri overlay4;
        private Uri underlay;
        private string groupAndName;
        private string fullName;

        public SandboxTreeItemType Type { get => type; set => type = value; }
        public Uri Overlay1 {
            get {
                return overlay1;
            }
            set {
                overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }
        public Uri Overlay2 {
            get {
                return overlay2;
            }
            set {
                overlay2 = value;
                OnPropertyChanged("Overlay2");
            }
        }
        public Uri Overlay3 {
            get {
                return overlay3;
            }
            set {
                overlay3 = value;
                OnPropertyChanged("Overlay3");
            }
        }
        public Uri Overlay4 {
            get {
                return overlay4;
            }
            set {
                overlay4 = value;
                OnPropertyChanged("Overlay4");
            }
        }
        public Uri Underlay {
            get {
                return underlay;
            }
            set {
                underlay = value;
                OnPropertyChanged("Underlay");
            }
        }
        public string GroupAndName {
            get {
                return groupAndName;
            }
            set {
                groupAndName = value;
                OnPropertyChanged("GroupAndName");
            }
        }
        public string FullName {
            get {
                return fullName;
            }
            set {
                fullName = value;
                OnPropertyChanged("FullName");
                // Each time FullName is set, the tooltip is rebuilt from it, so the tooltip always
                // reflects the latest full name.
                base.Tooltip = ResilientPath.GetFileName(ResilientPath.GetResilientPath(FullName));
            }
        }
        public bool Expanded {
            get {
                return expanded;
            }
            set {
                expanded = value;
                OnPropertyChanged("Expanded");
            }
        }
        public bool Selected {
            get {
                return selected;
            }
            set {
                selected = value;
                OnPropertyChanged("Selected");
            }
        }

        /// <summary>
        /// GroupAndName prefixes: "1" for folders and "2" for everything else. For example, folder
        /// "src" gives "1src" and file "a.txt" gives "2a.txt", so "1src" orders first.
        /// </summary>
        private string folderIndicator = "1";
        private string fileIndicator = "2";



        /// <summary>
        /// Type is assigned before GroupAndName because the prefix choice reads it. Name is already
        /// set by the base constructor when the prefix is applied.
        /// </summary>
        public SandboxTreeItem(String strname, SandboxTreeItemType sandboxTreeItemType, TreeItem parent, SandboxItemWrapper handle)
            : base(strname, GetIcon(sandboxTreeItemType), parent, handle) {
            Type = sandboxTreeItemType;
            // Without a handle, FullName stays null and the tooltip keeps whatever the base
            // constructor gave it.
            if (handle != null) {
                FullName = handle.Handle.FullName;
            }
            if (Type == SandboxTreeItemType.FOLDER) {
                GroupAndName = folderIndicator + Name;
            } else {
                GroupAndName = fileIndicator + Name;
            }
        }

        /// <summary>
        /// Same steps as the other constructor, except that the decorator is also passed to the
        /// base; both must be kept in step when either changes.
        /// </summary>
        public SandboxTreeItem(string name, SandboxTreeItemType sandboxTreeItemType, TreeItem parent, string decorator, SandboxItemWrapper handle)
            : base(name, GetIcon(sandboxTreeItemType), parent, decorator, handle) {
            Type = sandboxTreeItemType;
            if (handle != null) {
                FullName = handle.Handle.FullName;
            }
            if (Type == SandboxTreeItemType.FOLDER) {
                GroupAndName = folderIndicator + Name;
            } else {
                GroupAndName = fileIndicator + Name;
            }
        }

        /// <summary>
        /// This method is static because it runs as a base-constructor argument, before the
        /// instance exists. Any type other than FILE or FOLDER gets the sandbox icon.
        /// </summary>
        public static Uri GetIcon(SandboxTreeItemType type) {
            if (type == SandboxTreeItemType.FILE) {
                return fileIcon;
            } else if (type == SandboxTreeItemType.FOLDER) {
                return folderIcon;
            } else {
                return sandboxIcon;
            }
        }
    }
}
