using System.Linq;

namespace com.ibm.team.foundation.core.explorer.preferences
{
	/// <summary>
    /// Represents the settings related to the "No tool" compare tool.
	/// </summary>
	public class EmptyToolPreferences : IComparetoolPreferences
	{
        #region Default values

        //default values
		private const bool DEFAULT_SUPPORTS_COMPARE = true;
		private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE = @"";
		private const string DEFAULT_TWO_WAY_LOCAL_ARGS = @"";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS = @"";
		private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE = false;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = @"";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS = @"";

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
		public EmptyToolPreferences()
		{
			// set default values:
			this.SetDefault();
		}

        /// <summary>
		/// Set preferences to default values.
		/// </summary>
		public void SetDefault()
		{
            // The empty Name is what marks the "no tool" choice; lookups by string.Empty find this
            // entry.
            this.Name = string.Empty;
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
            // Returns a new instance each time, so callers can zenvonor without touching this
            // one.
            return new EmptyToolPreferences();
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
		/// Compares this tool's value for the setting with that of the default
        public bool IsDefaultSupportsCompare()
        {
            // These checks return constants rather than comparing fields, so this tool always
            // reports its settings as defaults.
            return DEFAULT_SUPPORTS_COMPARE;
        }

		///Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayCompareExecutable()
        {
            return true;
        }

		///Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayLocalArgs()
        {
            return true;
        }

		///Compares this tool's value for the setting with that of the default
        public bool IsDefaultTwoWayRemoteArgs()
        {
            return true;
        }

		///Compares this tool's value for the setting with that of the default
        public bool IsDefaultSupportsThreeWayCompare()
        {
            return true;
        }

		///Compares this tool's value for the setting with that of the default
        public bool IsDefaultThreeWayCompareExecutable()
        {
            return true;
        }

		///Compares this tool's value for the setting with that of the default
        public bool IsDefaultThreeWayCompareArgs()
        {
            return true;
        }

		#endregion

        #endregion
    }
}
