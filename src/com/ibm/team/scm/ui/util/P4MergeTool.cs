/*
 * Holds constant launch settings for an external merge tool; the two-way templates pass only the
 * two file paths, with no titles or other options.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util {
    public class P4MergeTool : IExternalCompareTool {
        public string Name { get { return "P4Merge"; } }
        public string DisplayName { get { return Name; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { return @"C:\Program Files\Perforce\p4merge.exe"; } }
        public string TwoWayLocalArguments {
            get {
                return @"""${file1Path}"" ""${file2Path}""";
            }
        }
        public string TwoWayRemoteArguments {
            get {
                return @"""${file1Path}"" ""${file2Path}""";
            }
        }
        public bool SupportsMerge { get { return SupportsCompare; } }
        public string ThreeWayExecutable { get { return @"C:\Program Files\Perforce\p4merge.exe"; } }
        public string ThreeWayArguments {
            get {
                // Paths go in the order ancestor, file2, file1, result, so file2 comes ahead of
                // file1 here, unlike in the two-way templates.
                return @"""${ancestorFilePath}"" ""${file2Path}"" ""${file1Path}"" ""${mergeFilePath}""";
            }
        }
    }
}
