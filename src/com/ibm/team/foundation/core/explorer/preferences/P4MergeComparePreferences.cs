using System;
using System.Linq;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
    /// Represents the settings related to the "P4Merge" compare tool.
	/// </summary>
	public class P4MergeComparePreferences : IComparetoolPreferences
	{
        #region Default values

        //default values
		private const bool DEFAULT_SUPPORTS_COMPARE = true;
		private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = @"C:\Program Files\Perforce\p4merge.exe";
		/// <summary>
		/// Verbatim string: a doubled quote becomes one quote, giving "${file1Path}"
		/// "${file2Path}".
		/// </summary>
		private const string DEFAULT_TWO_WAY_LOCAL_ARGS = @"""${file1Path}"" ""${file2Path}""";
        /// <summary>
        /// Same as the local args; this tool gets no read-only switches in either mode.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = @"""${file1Path}"" ""${file2Path}""";
		private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = @"C:\Program Files\Perforce\p4merge.exe";
        /// <summary>
        /// Positional order is ancestor, file2, file1, merge output; note file2 comes before file1.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = @"""${ancestorFilePath}"" ""${file2Path}"" ""${file1Path}"" ""${mergeFilePath}""";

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
		public P4MergeComparePreferences()
		{
			// set default values:
			this.SetDefault();
		}

		/// <summary>
		/// Set preferences to default values.
		/// </summary>
		public void SetDefault()
		{
			this.Name = "P4Merge";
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
            return new P4MergeComparePreferences();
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
            // Returns the flag; matches the default only while the default is true.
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
            return String.Equals(this.TwoWayLocalArgs, DEFAULT_TWO_WAY_LOCAL_ARGS);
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
