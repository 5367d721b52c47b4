using System;
using System.Linq;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
    /// Represents the settings related to the "DiffMerge" compare tool.
	/// </summary>
	public class DiffMergePreferences : IComparetoolPreferences
	{
        #region Default values

        //default values
		private const bool DEFAULT_SUPPORTS_COMPARE = true;
		private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
		/// <summary>
		/// Both panes are opened read-only with /ro1 and /ro2, and the paths come after the
		/// options.
		/// </summary>
		private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "/ro1 /ro2 /title1=\"${file1Title}\" /title2=\"${file2Title}\" \"${file1Path}\" \"${file2Path}\"";
        /// <summary>
        /// Uses the same options as the remote args in BeyondComparePreferences.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /leftreadonly /rightreadonly";
		private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\SourceGear\\DiffMerge\\DiffMerge.exe";
        /// <summary>
        /// The ancestor is passed in the middle, between the two sides, and the result goes to the
        /// merge file; only the middle pane gets /ro2.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "/result=\"${mergeFilePath}\" /ro2 /title1=\"${file1Title}\" /title2=\"${ancestorFileTitle}\" /title3=\"${file2Title}\" \"${file1Path}\" \"${ancestorFilePath}\" \"${file2Path}\"";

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
		public DiffMergePreferences()
		{
			// set default values:
			this.SetDefault();
		}

		/// <summary>
		/// Set preferences to default values.
		/// </summary>
		public void SetDefault()
		{
			this.Name = "DiffMerge";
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
            return new DiffMergePreferences();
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
            // Returns the flag, which only equals "is default" because the default is true.
            return this.SupportsCompare;
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayCompareExecutable()
        {
            return String.Equals(this.TwoWayCompareExecutable,DEFAULT_TWO_WAY_COMPARE_EXECUTABLE);
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayLocalArgs()
        {
            return String.Equals(this.TwoWayLocalArgs,DEFAULT_TWO_WAY_LOCAL_ARGS);
        }

		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayRemoteArgs()
        {
            return String.Equals(this.TwoWayRemoteArgs,DEFAULT_TWO_WAY_REMOTE_ARGS);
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
            return String.Equals(this.ThreeWayCompareExecutable,DEFAULT_THREE_WAY_COMPARE_EXECUTABLE);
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
