/*
 * Gives constant settings for launching an external diff and merge tool, using one executable for
 * both modes and argument templates with ${...} placeholders, and holds no state. In each template
 * the options come before the file paths.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util {
    public class DiffMergeTool : IExternalCompareTool {
        public string Name { get { return "DiffMerge"; } }
        public string DisplayName { get { return Name; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { return @"C:\Program Files\SourceGear\DiffMerge\DiffMerge.exe"; } }
        public string TwoWayLocalArguments {
            get {
                return @"/ro2 /title1=""${file1Title}"" /title2=""${file2Title}"" ""${file1Path}"" ""${file2Path}""";
            }
        }
        public string TwoWayRemoteArguments {
            get {
                // Differs from the local template only by the added /ro1, so both panes get a
                // read-only flag instead of just the second.
                return @"/ro1 /ro2 /title1=""${file1Title}"" /title2=""${file2Title}"" ""${file1Path}"" ""${file2Path}""";
            }
        }
        public bool SupportsMerge { get { return SupportsCompare; } }
        public string ThreeWayExecutable { get { return @"C:\Program Files\SourceGear\DiffMerge\DiffMerge.exe"; } }
        /// <summary>
        /// The merge result is named through /result, and /ro2 refers to the second path, which
        /// here is the ancestor.
        /// </summary>
        public string ThreeWayArguments {
            get {
                // The ancestor is passed in the middle position, so /title2 names the ancestor and
                // /title3 names file2.
                return @"/result=""${mergeFilePath}"" /ro2 /title1=""${file1Title}"" /title2=""${ancestorFileTitle}"" /title3=""${file2Title}"" ""${file1Path}"" ""${ancestorFilePath}"" ""${file2Path}""";
            }
        }
    }
}
