/*
 * Stands for a user-defined compare tool: Name returns a fixed marker string, DisplayName comes
 * from the localized resources, and every executable and argument property returns an empty string
 * rather than null.
 */
using System;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util {
    public class CustomCompareTool : IExternalCompareTool {
        public string Name { get { return "<<custom>>"; } }
        public string DisplayName { get { return SCMUILibraryResources.CUSTOM_COMPARE_TOOL; } }
        public bool SupportsCompare { get { return true; } }
        public string TwoWayExecutable { get { return String.Empty; } }
        public string TwoWayLocalArguments { get { return String.Empty; } }
        public string TwoWayRemoteArguments { get { return String.Empty; } }
        public bool SupportsMerge { get { return SupportsCompare; } }
        public string ThreeWayExecutable { get { return String.Empty; } }
        public string ThreeWayArguments { get { return String.Empty; } }
    }
}
