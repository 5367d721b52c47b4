/*
 * Copies every comparison-tool preference from one IComparetoolPreferences object to another, and
 * builds clones by copying onto a fresh default instance.
 */
namespace com.ibm.team.foundation.core.explorer.preferences {
    internal class CompareToolsUtils {

        public static void Copy(IComparetoolPreferences fromTool, IComparetoolPreferences toTool) {
            toTool.Name = fromTool.Name;
            toTool.DisplayName = fromTool.DisplayName;

            toTool.SupportsCompare = fromTool.SupportsCompare;
            toTool.TwoWayCompareExecutable = fromTool.TwoWayCompareExecutable;
            toTool.TwoWayLocalArgs = fromTool.TwoWayLocalArgs;
            toTool.TwoWayRemoteArgs = fromTool.TwoWayRemoteArgs;

            toTool.SupportsThreeWayCompare = fromTool.SupportsThreeWayCompare;
            toTool.ThreeWayCompareExecutable = fromTool.ThreeWayCompareExecutable;
            toTool.ThreeWayCompareArgs = fromTool.ThreeWayCompareArgs;
        }

        public static IComparetoolPreferences Clone(IComparetoolPreferences fromTool) {
            // GetDefault supplies a new object of the source's own type, so the clone keeps that
            // type; Copy then overwrites all nine settable properties, so none of the defaults
            // survive.
            IComparetoolPreferences toTool = fromTool.GetDefault();
            toTool.Copy(fromTool);
            return toTool;
        }
    }
}
