/*
 * Holds constant launch settings for an external merge tool, with one executable for two-way and
 * three-way use and argument templates carrying ${...} placeholders.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util {
    public class KDiff3Tool : IExternalCompareTool {
        public string Name { get { return "KDiff3"; } }
        public string DisplayName { get { return Name; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { return @"C:\Program Files\KDiff3\kdiff3.exe"; } }
        public string TwoWayLocalArguments {
            get {
                // Unlike the remote template, this one passes --output ${mergeFilePath}, so a
                // local comparison also names a file for the result.
                return @"""${file1Path}"" ""${file2Path}"" --L1 ""${file1Title}"" --L2 ""${file2Title}"" --output ""${mergeFilePath}""";
            }
        }
        public string TwoWayRemoteArguments {
            get {
                return @"""${file1Path}"" ""${file2Path}"" --L1 ""${file1Title}"" --L2 ""${file2Title}""";
            }
        }
        public bool SupportsMerge { get { return SupportsCompare; } }
        public string ThreeWayExecutable { get { return @"C:\Program Files\KDiff3\kdiff3.exe"; } }
        public string ThreeWayArguments {
            get {
                // The ancestor comes first, so --L1 titles the ancestor while --L2 and --L3 title
                // file1 and file2.
                return @"""${ancestorFilePath}"" ""${file1Path}"" ""${file2Path}"" --L1 ""${ancestorFileTitle}"" --L2 ""${file1Title}"" --L3 ""${file2Title}"" --output ""${mergeFilePath}""";
            }
        }
    }
}
