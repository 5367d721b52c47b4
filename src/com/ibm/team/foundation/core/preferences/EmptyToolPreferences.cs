/*
 * Supplies the defaults for a placeholder tool with no name, no executable and no arguments:
 * GetDefaultName returns an empty string and every path and template constant is empty. Only
 * two-way compare is flagged as supported; three-way and auto-resolve are false. Each getter
 * overrides the base class and returns its constant unchanged, and CreateInstance returns a new
 * object of this type.
 */
namespace com.ibm.team.foundation.core.preferences
{
    public class EmptyToolPreferences : AbstractCompareToolPreferences
    {
        /// <summary>
        /// Two-way support remains true, so a caller that checks only this flag sees compare as
        /// available even though the executable is empty.
        /// </summary>
        private const bool DEFAULT_SUPPORTS_COMPARE               = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE    = "";
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS            = "";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS           = "";
        /// <summary>
        /// Three-way and auto-resolve are switched off here, unlike the custom-tool defaults, where
        /// all three flags are true despite equally empty paths.
        /// </summary>
        private const bool DEFAULT_SUPPORTS_THREE_WAY_COMPARE     = false;
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE = "";
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS       = "";
        private const bool DEFAULT_SUPPORTS_AUTO_RESOLVE           = false;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE      = "";
        private const string DEFAULT_AUTO_RESOLVE_ARGS            = "";
		
        public override string GetDefaultName()
        {
        	return string.Empty;
        }
        
        public override bool GetDefaultSupportsCompare()
        {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        public override string GetDefaultTwoWayCompareExecutable()
        {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultTwoWayLocalArgs()
        {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        public override string GetDefaultTwoWayRemoteArgsCompare()
        {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        public override bool GetDefaultSupportsThreeWayCompare()
        {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        public override string GetDefaultThreeWayCompareExecutable()
        {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultThreeWayCompareArgs()
        {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        public override bool GetDefaultSupportsAuto()
        {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        public override string GetDefaultAutoExecutable()
        {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        public override string GetDefaultAutoArgs()
        {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }

        
        public override string KeySuffix()
        {
            return "empty";
        }

        public override ICompareToolPreferences CreateInstance()
        {
            return new EmptyToolPreferences();
        }
    }
}
