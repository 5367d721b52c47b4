/*
 * Supplies default settings for one compare tool through the base class's getters, each of which
 * returns a private constant. Unlike the other tool classes here, it also overrides
 * KeySupportTwoWayCompare with its own fixed key string. All three modes are enabled on the same
 * executable path, and auto-resolve shares the three-way template, as noted on that constant.
 * CreateInstance returns a new object of this same type, which has no fields.
 */
namespace com.ibm.team.foundation.core.preferences {
	public class DiffMergePreferences : AbstractCompareToolPreferences {
        private const bool   DEFAULT_SUPPORTS_COMPARE                  = true;
        private const string DEFAULT_TWO_WAY_COMPARE_EXECUTABLE        = @"C:\Program Files\SourceGear\DiffMerge\DiffMerge.exe";
        /// <summary>
        /// The local two-way template places the /ro1 and /ro2 switches and the titles before the
        /// paths. The remote one below puts the paths first and uses a different switch style,
        /// /leftreadonly and /rightreadonly.
        /// </summary>
        private const string DEFAULT_TWO_WAY_LOCAL_ARGS                = @"/ro1 /ro2 /title1=""${file1Title}"" /title2=""${file2Title}"" ""${file1Path}"" ""${file2Path}""";
        private const string DEFAULT_TWO_WAY_REMOTE_ARGS               = @"""${file1Path}"" ""${file2Path}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /leftreadonly /rightreadonly";
        private const bool   DEFAULT_SUPPORTS_THREE_WAY_COMPARE        = true;
        /// <summary>
        /// The three-way and auto-resolve modes use the same executable path as two-way compare.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_EXECUTABLE      = @"C:\Program Files\SourceGear\DiffMerge\DiffMerge.exe";
        /// <summary>
        /// The ancestor is passed in the middle, between file1 and file2, and /ro2 locks it; title2
        /// names the ancestor.
        /// </summary>
        private const string DEFAULT_THREE_WAY_COMPARE_ARGS            = @"/result=""${mergeFilePath}"" /ro2 /title1=""${file1Title}"" /title2=""${ancestorFileTitle}"" /title3=""${file2Title}"" ""${file1Path}"" ""${ancestorFilePath}"" ""${file2Path}""";
        private const bool   DEFAULT_SUPPORTS_AUTO_RESOLVE             = true;
        private const string DEFAULT_AUTO_RESOLVE_EXECUTABLE           = @"C:\Program Files\SourceGear\DiffMerge\DiffMerge.exe";
        /// <summary>
        /// The auto-resolve arguments are the three-way arguments, so this mode behaves like an
        /// interactive three-way merge.
        /// </summary>
        private const string DEFAULT_AUTO_RESOLVE_ARGS                 = DEFAULT_THREE_WAY_COMPARE_ARGS;
        
        public override string KeySuffix() {
        	return "dm";
        }
        
        /// <summary>
        /// Returns a fixed key for the two-way support flag that ends in an upper-case form of the
        /// tool's suffix, rather than the lower-case value KeySuffix returns.
        /// </summary>
        public override string KeySupportTwoWayCompare()
        {
        	return "supporttwoway_DM";
        }
        
        public override string GetDefaultName() {
        	return "DiffMerge";
        }

        public override bool GetDefaultSupportsCompare() {
            return DEFAULT_SUPPORTS_COMPARE;
        }

        public override string GetDefaultTwoWayCompareExecutable() {
            return DEFAULT_TWO_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultTwoWayLocalArgs() {
            return DEFAULT_TWO_WAY_LOCAL_ARGS;
        }

        public override string GetDefaultTwoWayRemoteArgsCompare() {
            return DEFAULT_TWO_WAY_REMOTE_ARGS;
        }

        public override bool GetDefaultSupportsThreeWayCompare() {
            return DEFAULT_SUPPORTS_THREE_WAY_COMPARE;
        }

        public override string GetDefaultThreeWayCompareExecutable() {
            return DEFAULT_THREE_WAY_COMPARE_EXECUTABLE;
        }

        public override string GetDefaultThreeWayCompareArgs() {
            return DEFAULT_THREE_WAY_COMPARE_ARGS;
        }

        public override bool GetDefaultSupportsAuto() {
            return DEFAULT_SUPPORTS_AUTO_RESOLVE;
        }

        public override string GetDefaultAutoExecutable() {
            return DEFAULT_AUTO_RESOLVE_EXECUTABLE;
        }

        public override string GetDefaultAutoArgs() {
            return DEFAULT_AUTO_RESOLVE_ARGS;
        }
        
        public override ICompareToolPreferences CreateInstance() {
            return new DiffMergePreferences();
        }
    }
}
