/*
 * Supplies constant launch settings for an external diff and merge tool, with the same executable
 * for comparing and merging; the argument strings are templates with ${...} placeholders and carry
 * no titles.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util {
    public class ClearCaseDiffMergeTool : IExternalCompareTool {
        public string Name { get { return "ClearCase Diff Merge"; } }
        public string DisplayName { get { return Name; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { 
            return @"C:\Program Files\IBM\RationalSDLC\ClearCase\bin\cleardiffmrg.exe";
        } }
        public string TwoWayLocalArguments { get { return @"""${file1Path}"" ""${file2Path}"""; } }
        /// <summary>
        /// Identical to the local template, so local and remote comparisons run the same way.
        /// </summary>
        public string TwoWayRemoteArguments { get { return @"""${file1Path}"" ""${file2Path}"""; } }
        public bool SupportsMerge { get { return SupportsCompare; } }
        public string ThreeWayExecutable { get { return @"C:\Program Files\IBM\RationalSDLC\ClearCase\bin\cleardiffmrg.exe"; } }
        public string ThreeWayArguments {
            get {
                return @"-base ""${ancestorFilePath}"" -out ""${mergeFilePath}"" ""${file1Path}"" ""${file2Path}""";
            }
        }
    }
}
