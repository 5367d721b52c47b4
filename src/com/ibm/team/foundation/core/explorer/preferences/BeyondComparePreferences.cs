using System;
using System.Linq;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
    /// Represents the settings related to the "Beyond Compare" compare tool.
	/// </summary>
	public class BeyondComparePreferences : IComparetoolPreferences
	{
        #region Default values

        //default values
		private const bool DEFAULT_SUPPORTS_COMPARE = true;
		/// <summary>
		/// Default install path; if the tool lives elsewhere the user must edit it, and
		/// IsDefaultTwoWayCompareExecutable then reports false.
		/// </summary>
		private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = @"C:\Program Files\Beyond Compare 3\BComp.exe";
		/// <summary>
		/// ${...} markers are placeholders filled in per compare; only the right side is read-only,
		/// so the local file on the left can be edited.
		/// </summary>
		private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /rightreadonly";
        /// <summary>
        /// Both sides are read-only because neither remote file may be changed.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /leftreadonly /rightreadonly";
		private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = @"C:\Program Files\Beyond Compare 3\BComp.exe";
        /// <summary>
        /// Four files in order: two sides, ancestor, then merge output, each with its own title.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${file1Path}\" \"${file2Path}\" \"${ancestorFilePath}\" \"${mergeFilePath}\" /title1=\"${file1Title}\" /title2=\"${file2Title}\" /title3=\"${ancestorFileTitle}\" /title4=\"${mergeFileTitle}\"";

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

        public void SetDefault()
		{
            this.Name = "Beyond Compare";
            this.DisplayName = this.Name;
            this.SupportsCompare = DEFAULT_SUPPORTS_COMPARE;
			this.TwoWayCompareExecutable = DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
			this.TwoWayLocalArgs = DEFAULT_TWO_WAY_LOCAL_ARGS;
            this.TwoWayRemoteArgs = DEFAULT_TWO_WAY_REMOTE_ARGS;
            this.SupportsThreeWayCompare = DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
			this.ThreeWayCompareExecutable = DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
			this.ThreeWayCompareArgs = DEFAULT_THREE_WAY_COMPARE_ARGS;
		}

        ///Return the tool's default settings
		public IComparetoolPreferences GetDefault()
		{
            return new BeyondComparePreferences();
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

        /// <summary>
		/// Constructs the object with default values.
		/// </summary>
		public BeyondComparePreferences()
		{
			// set default values:
			this.SetDefault();
		}

		#region IsDefault***() methods
        ///Compares this tool's value for the setting with that of the default
        public bool IsDefaultSupportsCompare()
        {
            // Returns the current flag rather than comparing it with the default; that matches
            // only because the default is true.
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
            // Same as above: relies on the three-way default being true.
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
