/*
 * Combo item for a search location: either a real workspace, stream or baseline identified by item
 * id, or a special placeholder such as any location or select a location. Special items carry an
 * empty item id and a null type. They are recognised by comparing their name with a label read
 * from resources.
 */
using System.Globalization;
using com.ibm.team.foundation.ui.labels;
using scm_resources = com.ibm.team.scm.ui.resources.SCMUILibraryResources;

namespace com.ibm.team.scm.ui.searchdata
{
    public class LocationData : ComboData
    {

        /// <summary>
        /// Read once when the type is first used, so these labels do not follow a culture change
        /// afterwards.
        /// </summary>
        private static string ANY_LOCATION = scm_resources.AnyLocation;
        private static string WORKSPACE_STREAM = scm_resources.WorksapceOrStream;
        private static string BASELINE = scm_resources.Baseline;
        private static string STREAM = scm_resources.Stream_menu;
        private static string SELECT_A_LOCATION = scm_resources.Select_A_Location;

        public string ItemID { get; private set; }

        public string Name { get; private set; }

        public string IdType { get; private set; }

        public bool IsSpecial { get; private set; }

        public bool IsStream { get; private set; }

        /// <summary>
        /// IsStream stays false here even for type "workspace"; only the boolean constructor sets
        /// it.
        /// </summary>
        public LocationData(string itemID, string name, string type)
        {
            ItemID = itemID;
            Name = name;
            IsSpecial = false;
            IdType = type;
            Icon = GetIcon(type, false);
        }

        public LocationData(string itemID, string name, bool isStream)
        {
            ItemID = itemID;
            Name = name;
            IsSpecial = false;
            IdType = "workspace";
            Icon = GetIcon(IdType, isStream);
            IsStream = isStream;
        }

        /// <summary>
        /// Example: ("workspace", true) gives the stream icon and ("workspace", false) the
        /// workspace icon. Any other type, null included, falls to the default icon.
        /// </summary>
        private static string GetIcon(string type, bool isStream)
        {
            switch (type)
            {
                case "workspace":
                    return isStream? "..\\stream_obj.gif": "..\\workspace_obj.gif";
                default:
                    return "..\\streams_obj.gif";
            }
        }

        /// <summary>
        /// The only way to build a special node; the static node properties below all call it.
        /// </summary>
        private LocationData(string name)
        {
            ItemID = string.Empty;
            Name = name;
            IsSpecial = true;
            IdType = null;
            Icon = "..\\streams_obj.gif";
        }

        /// <summary>
        /// Each access builds a new instance, so nodes cannot be compared by reference; use the
        /// Is...Node checks, which compare by name.
        /// </summary>
        public static LocationData AnyLocationNode
        {
            get
            {
                return new LocationData(ANY_LOCATION);
            }
        }

        public static LocationData SelectALocationNode
        {
            get
            {
                return new LocationData(SELECT_A_LOCATION);
            }
        }

        public bool IsAnyLocationNode
        {
            get
            {
                // IsSpecial is checked first, so a real location whose name matches the label does
                // not count as this node.
                return this.IsSpecial && this.Name.Equals(ANY_LOCATION);
            }
        }

        public bool IsSelectALocationNode
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(SELECT_A_LOCATION);
            }
        }

        public static LocationData WorkspaceStreamLocationNode
        {
            get
            {
                return new LocationData(WORKSPACE_STREAM);
            }
        }

        public static LocationData StreamLocationNode
        {
            get
            {
                return new LocationData(STREAM);
            }
        }

        public static LocationData BaselineLocationNode
        {
            get
            {
                return new LocationData(BASELINE);
            }
        }

        /// <summary>
        /// Hides ComboData.DisplayName rather than overriding it.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!this.IsSpecial)
                {
                    // Only real names pass through PreserveAcceleratorCharacter, and the "{0}"
                    // format adds nothing else; special labels are shown as they are.
                    return string.Format(CultureInfo.CurrentCulture, "{0}", LabelUtil.PreserveAcceleratorCharacter(this.Name));  //$NON-NLS-1$}
                }
                return this.Name;
            }
        }

        public bool IsWorkspaceStreamNode
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(WORKSPACE_STREAM);
            }
        }

        public bool IsStreamNode
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(STREAM);
            }
        }

        public bool IsWorkspaceStream
        {
            get
            {
                // True only for real locations built with type "workspace". That includes streams
                // made by the boolean constructor.
                return !this.IsSpecial && !string.IsNullOrEmpty(this.IdType) && "workspace".Equals(this.IdType);
            }
        }

        public bool IsBaselineNode
        {
            get
            {
                return this.IsSpecial && this.Name.Equals(BASELINE);
            }
        }
    }
}
