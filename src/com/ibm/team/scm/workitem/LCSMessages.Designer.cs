namespace com.ibm.team.scm.workitem {
    using System.Reflection;
    using System.Resources;
    using System.Globalization;


    /// <summary>
    /// The texts of the Locate Change Sets view: its search targets, columns and result folders.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class LCSMessages {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal LCSMessages() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.scm.workitem.LCSMessages", typeof(LCSMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add workspaces or streams to search.
        /// </summary>
        internal static string AddSearchTargetsToolTip {
            get {
                return ResourceManager.GetString("AddSearchTargetsToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Streams....
        /// </summary>
        internal static string AddStreamsToSearch {
            get {
                return ResourceManager.GetString("AddStreamsToSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Workspaces....
        /// </summary>
        internal static string AddWorkspacesToSearch {
            get {
                return ResourceManager.GetString("AddWorkspacesToSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Included Directly.
        /// </summary>
        internal static string IncludedDirectlyColumnHeader {
            get {
                return ResourceManager.GetString("IncludedDirectlyColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Included via Porting.
        /// </summary>
        internal static string IncludedIndirectlyColumnHeader {
            get {
                return ResourceManager.GetString("IncludedIndirectlyColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Work Item....
        /// </summary>
        internal static string LocateChangesetEditorButtonAddWorkItem {
            get {
                return ResourceManager.GetString("LocateChangesetEditorButtonAddWorkItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} change set with no work item.
        /// </summary>
        internal static string LocateChangesetEditorNoWorkItemsforChangeset {
            get {
                return ResourceManager.GetString("LocateChangesetEditorNoWorkItemsforChangeset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} change sets with no work items.
        /// </summary>
        internal static string LocateChangesetEditorNoWorkItemsforChangesets {
            get {
                return ResourceManager.GetString("LocateChangesetEditorNoWorkItemsforChangesets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show child work items.
        /// </summary>
        internal static string LocateChangesetEditorShowChildWorkItems {
            get {
                return ResourceManager.GetString("LocateChangesetEditorShowChildWorkItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result.
        /// </summary>
        internal static string ResultColumnHeader {
            get {
                return ResourceManager.GetString("ResultColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target.
        /// </summary>
        internal static string TargetColumnHeader {
            get {
                return ResourceManager.GetString("TargetColumnHeader", resourceCulture);
            }
        }
    }
}
