/*
 * Represents one entry of a location picker. An entry is either a real container with an id, a
 * name and a type, or one of four placeholders: any location, workspace or stream, stream, and
 * baseline. The type and a stream flag choose the icon path. Placeholders have IsSpecial set and a
 * null IdType, and are recognised by comparing Name with resource strings captured in static
 * fields.
 */
using System;
using System.Globalization;

using com.ibm.team.foundation.ui.labels;

using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.searchdata
{
	public class LocationData : ComboData
	{
		private static string ANY_LOCATION = FilesystemUILibraryResources.AnyLocation;
		private static string WORKSPACE_STREAM = FilesystemUILibraryResources.WorksapceOrStream;
		private static string BASELINE = com.ibm.team.scm.ui.resources.SCMUILibraryResources.Baseline;
		private static string STREAM = FilesystemUILibraryResources.Stream;

		public string ItemID { get; private set; }
		public string Name { get; private set; }
		public string IdType { get; private set; }
		public bool IsSpecial { get; private set; }

		/// <summary>
		/// Only the type "workspace" gets the workspace icon here, because isStream is passed as
		/// false. Any other type, including null, falls to the default streams icon.
		/// </summary>
		public LocationData(String itemID, string name, string type)
		{
			ItemID = itemID;
			Name = name;
			IsSpecial = false;
            IdType = type;
			Icon = GetIcon(type, false);
		}

		/// <summary>
		/// IdType is fixed to "workspace" whether or not the entry is a stream. isStream only picks
		/// between the stream and workspace icons, so IsWorkspaceStream is true in both cases.
		/// </summary>
		public LocationData(String itemID, string name, bool isStream)
		{
			ItemID = itemID;
			Name = name;
			IsSpecial = false;
            IdType = "workspace"; 
			Icon = GetIcon(IdType, isStream);
		}

		private static string GetIcon(string type, bool isStream)
		{
            switch (type)
            {
                case "workspace":
                    if (isStream)
                    {
                        return "..\\images\\stream_obj.gif";
                    }
                    return "..\\images\\workspace_obj.gif";
                default:
                    return "..\\images\\streams_obj.gif";
            }
		}

		/// <summary>
		/// Placeholders keep a null IdType, so IsWorkspaceStream is false for them on two counts.
		/// </summary>
		private LocationData(string name)
		{
		    ItemID = string.Empty;
            Name = name;
			IsSpecial = true;
            IdType = null; 
            Icon = "..\\images\\streams_obj.gif";
		}

		/// <summary>
		/// Each placeholder property returns a new instance. Compare entries through the Is...Node
		/// properties, which match on IsSpecial and Name.
		/// </summary>
		public static LocationData AnyLocationNode
		{
			get { return new LocationData(ANY_LOCATION); }
		}

		public bool IsAnyLocationNode
		{
			get
			{
				return IsSpecial && Name.Equals(ANY_LOCATION);
			}
		}

		public static LocationData WorkspaceStreamLocationNode
		{
			get { return new LocationData(WORKSPACE_STREAM); }
		}

		public static LocationData StreamLocationNode
		{
			get { return new LocationData(STREAM); }
		}

		public static LocationData BaselineLocationNode
		{
			get { return new LocationData(BASELINE); }
		}

		public string DisplayName
		{
			get {
				// Real names pass through PreserveAcceleratorCharacter. Placeholder names come
				// straight from resources and are shown as they are.
				if (!IsSpecial) {
					return string.Format(CultureInfo.CurrentCulture, "{0}", LabelUtil.PreserveAcceleratorCharacter(Name));
				}
				return Name;
			}
		}

		public bool IsWorkspaceStreamNode
		{
			get { return IsSpecial && Name.Equals(WORKSPACE_STREAM); }
		}

        public bool IsStreamNode
        {
            get { return IsSpecial && Name.Equals(STREAM); }
        }

        public bool IsWorkspaceStream
        {
            get { 
                return !IsSpecial && !string.IsNullOrEmpty(IdType) && "workspace".Equals(IdType); 
            }
        }

        public bool IsBaselineNode
        {
            get { return IsSpecial && Name.Equals(BASELINE); }
        }
	}
}
