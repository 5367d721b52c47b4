/*
 * Describes an external tool that only compares: SupportsMerge is false and both three-way
 * properties return null, unlike the custom tool's empty strings.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util {
    public class WinMergeTool : IExternalCompareTool {
        public string Name { get { return "WinMerge"; } }
        public string DisplayName { get { return Name; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { return @"C:\Program Files\WinMerge\WinMergeU.exe"; } }
        public string TwoWayLocalArguments {
            get {
                // Titles are passed with /dl and /dr after the two paths.
                return @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /wr";
            }
        }
        public string TwoWayRemoteArguments {
            get {
                // Adds /lr to the local template; otherwise the two are the same.
                return @"""${file1Path}"" ""${file2Path}"" /dl ""${file1Title}"" /dr ""${file2Title}"" /lr /wr";
            }
        }
        public bool SupportsMerge { get { return false; } }
        public string ThreeWayExecutable { get { return null; } }
        public string ThreeWayArguments { get { return null; } }
    }
}
