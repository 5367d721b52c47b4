using System;
using System.Linq;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
    /// Represents the settings related to the "KDiff3" compare tool.
	/// </summary>
	public class KDiff3Preferences : IComparetoolPreferences
	{
        #region Default values

        //default values
		private const bool DEFAULT_SUPPORTS_COMPARE = true;
		private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// Local compare writes the result back through --output to the merge file path.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS = "\"${file1Path}\" \"${file2Path}\" --L1 \"${file1Title}\" --L2 \"${file2Title}\" --output \"${mergeFilePath}\"";
        /// <summary>
        /// Remote compare has no --output, so nothing is written.
        /// </summary>
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = "\"${file1Path}\" \"${file2Path}\" --L1 \"${file1Title}\" --L2 \"${file2Title}\"";
		private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = true;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "C:\\Program Files\\KDiff3\\kdiff3.exe";
        /// <summary>
        /// The ancestor comes first here, so --L1 labels the ancestor and the two sides shift to
        /// --L2 and --L3.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = "\"${ancestorFilePath}\" \"${file1Path}\" \"${file2Path}\" --L1 \"${ancestorFileTitle}\" --L2 \"${file1Title}\" --L3 \"${file2Title}\" --output \"${mergeFilePath}\"";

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
            this.Name = "KDiff3";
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
            return new KDiff3Preferences();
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
		public KDiff3Preferences()
		{
			// set default values:
			this.SetDefault();
		}

		#region IsDefault***() methods
        ///Compares this tool's value for the setting with that of the default
        public bool IsDefaultSupportsCompare()
        {
            // Returns the flag itself; equals the default check only while the default stays true.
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
            // Also relies on the default being true.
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
