using System;

using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.scm.common;
using ExternalCompareToolPreferences = com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences;

namespace com.ibm.team.msscci.common.clientenv
{
    /// <summary>
    /// The compare options the MS-SCCI provider hands to OpenCompareEditor: the compare tool of
    /// the provider's preferences, used for every file.
    /// </summary>
    public class MsscciCompareOptions : IExternalCompareOptions
    {
        /// <summary>
        /// Options for the given tool. The tool is used when the external editor is chosen, the
        /// tool is known and the compare action does not say to leave the tool closed.
        /// </summary>
        public static IExternalCompareOptions GetCompareEditorOptions(IComparetoolPreferences tool, int compareAction, bool useExternalEditor)
        {
            MsscciCompareOptions options = new MsscciCompareOptions();
            options.UseExternalEditor = useExternalEditor && tool != null && compareAction != ExternalCompareToolPreferences.DONT_OPEN_DEFAULT_TOOL;
            options.ExternalEditorFilterInstruction = ExternalCompareToolPreferences.ALWAYS;
            options.CompareProperties = ExternalCompareToolPreferences.COMPARE_PROPERTIES_NEVER;
            if (tool != null)
            {
                options.Name = tool.Name;
                options.DisplayName = tool.DisplayName;
                options.SupportsCompare = tool.SupportsCompare;
                options.TwoWayExecutable = tool.TwoWayCompareExecutable;
                options.TwoWayLocalArguments = tool.TwoWayLocalArgs;
                options.TwoWayRemoteArguments = tool.TwoWayRemoteArgs;
                options.SupportsThreeWayCompare = tool.SupportsThreeWayCompare;
                options.ThreeWayExecutable = tool.ThreeWayCompareExecutable;
                options.ThreeWayArguments = tool.ThreeWayCompareArgs;
            }
            return options;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool SupportsCompare { get; set; }
        public string TwoWayExecutable { get; set; }
        public string TwoWayLocalArguments { get; set; }
        public string TwoWayRemoteArguments { get; set; }
        public bool SupportsThreeWayCompare { get; set; }
        public string ThreeWayExecutable { get; set; }
        public string ThreeWayArguments { get; set; }
        public bool SupportsAuto { get; set; }
        public string AutoExecutable { get; set; }
        public string AutoArguments { get; set; }

        public Boolean UseExternalEditor { get; set; }
        public Int32 ExternalEditorFilterInstruction { get; set; }
        public String ExternalEditorFilter { get; set; }
        public Boolean UseExternalAuto { get; set; }
        public Int32 ExternalAutoFilterInstruction { get; set; }
        public String ExternalAutoFilter { get; set; }
        public String CompareProperties { get; set; }

        /// <summary>
        /// The values are read from the preferences when the options are made; nothing to do.
        /// </summary>
        public void PreOpen()
        {
        }

        /// <summary>
        /// The provider's preferences keep the tool; the compare properties choice lives only as
        /// long as these options.
        /// </summary>
        public void Save()
        {
        }
    }
}
