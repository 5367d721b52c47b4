using System;
using System.Linq;
using com.ibm.team.foundation.core.explorer.resources;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
    /// Represents the settings related to the "Custom" compare tool.
	/// </summary>
	public class CustomToolPreferences : IComparetoolPreferences
	{
        #region Default values

        //default values
		private const bool DEFAULT_SUPPORTS_COMPARE = true;
		/// <summary>
		/// All paths and args start empty; the user must fill them in before the tool can run.
		/// </summary>
		private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "";
		private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "";
		private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "";

        #endregion

        #region Properties

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool SupportsCompare { get; set; }
        public string TwoWayCompareExecutable { get; set; }
        public string TwoWayLocalArgs { get; set; }
        public string TwoWayRemoteArgs { get; set; }
        public bool SupportsThreeWayCompare { get; set; }
        public string ThreeWayCompareExecutable { get; set; }
        public string ThreeWayCompareArgs { get; set; }

        #endregion

        #region Constructors

        /// <summary>
		/// Constructs the object with default values.
		/// </summary>
		public CustomToolPreferences()
		{
			// set default values:
			this.SetDefault();
		}

		/// Set preferences to default values.
		public void SetDefault()
		{
			// The angle brackets keep this key apart from any real tool name.
			this.Name = "<<Custom>>";
            this.DisplayName = Core_WinExplorerResources.CUSTOM_COMPARE_TOOL;
            // This overwrites the resource string set just above, so DisplayName ends up equal to
            // Name.
            this.DisplayName = this.Name;   
            this.SupportsCompare = DEFAULT_SUPPORTS_COMPARE;
            this.TwoWayCompareExecutable = DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
			this.TwoWayLocalArgs = DEFAULT_TWO_WAY_LOCAL_ARGS;
            this.TwoWayRemoteArgs = DEFAULT_TWO_WAY_REMOTE_ARGS;
			this.SupportsThreeWayCompare = DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
            this.ThreeWayCompareExecutable = DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
			this.ThreeWayCompareArgs = DEFAULT_THREE_WAY_COMPARE_ARGS;
		}

        #endregion

        #region Utility methods

        ///Return the tool's default settings
		public IComparetoolPreferences GetDefault()
		{
            // A fresh object with empty settings, separate from this one.
            return new CustomToolPreferences();
        }

		/// Overrides the current setting with those from the tool provided 
        public void Copy(IComparetoolPreferences fromTool)
        {
            CompareToolsUtils.Copy(fromTool, this);
        }

        public IComparetoolPreferences Clone()
        {
            return CompareToolsUtils.Clone(this);
        }

		#region IsDefault***() methods
        ///Compares this tool's value for the setting with that of the default
        public bool IsDefaultSupportsCompare()
        {
            // Returns the flag; both support defaults here are true, so this only matches the
            // default check while they stay true.
            return this.SupportsCompare;
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayCompareExecutable()
        {
            return String.Equals(this.TwoWayCompareExecutable, DEFAULT_TWO_WAY_COMPARE_EXECUTABLE);
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayLocalArgs()
        {
            return String.Equals(this.TwoWayLocalArgs,DEFAULT_TWO_WAY_LOCAL_ARGS);
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayRemoteArgs()
        {
            return String.Equals(this.TwoWayRemoteArgs, DEFAULT_TWO_WAY_REMOTE_ARGS);
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultSupportsThreeWayCompare()
        {
            // Same reliance on a true default.
            return this.SupportsThreeWayCompare;
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultThreeWayCompareExecutable()
        {
            return String.Equals(this.ThreeWayCompareExecutable, DEFAULT_THREE_WAY_COMPARE_EXECUTABLE);
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultThreeWayCompareArgs()
        {
            return String.Equals(this.ThreeWayCompareArgs,DEFAULT_THREE_WAY_COMPARE_ARGS);
        }

		#endregion

        #endregion
    }
}
