/*
 * Describes one external compare tool as fixed data: a name, one executable path used for both
 * two-way and three-way runs, and argument templates holding ${...} placeholders that nothing here
 * fills in. Every property returns a constant or another property, so no state is kept and the
 * properties may be read in any order.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util {
    public class BeyondCompareTool : IExternalCompareTool {
        public string Name { get { return "Beyond Compare"; } }
        public string DisplayName { get { return Name; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { return @"C:\Program Files\Beyond Compare 3\BComp.exe"; } }
        public string TwoWayLocalArguments {
            get {
                return @"""${file1Path}"" ""${file2Path}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /rightreadonly";
            }
        }
        public string TwoWayRemoteArguments {
            get {
                // Same as the local template except that /leftreadonly is added before
                // /rightreadonly.
                return @"""${file1Path}"" ""${file2Path}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /leftreadonly /rightreadonly";
            }
        }
        public bool SupportsMerge { get { return SupportsCompare; } }
        public string ThreeWayExecutable { get { return @"C:\Program Files\Beyond Compare 3\BComp.exe"; } }
        public string ThreeWayArguments {
            get {
                return @"""${file1Path}"" ""${file2Path}"" ""${ancestorFilePath}"" ""${mergeFilePath}"" /title1=""${file1Title}"" /title2=""${file2Title}"" /title3=""${ancestorFileTitle}"" /title4=""${mergeFileTitle}""";
            }
        }
    }
}
