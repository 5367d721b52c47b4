/*
 * Joins an external compare tool and a compare configuration into one options object: each
 * property reads and writes straight through to one of the two, so a change made here lands in
 * that object at once. PreOpen does nothing. Save asks the shell preferences manager to store the
 * external compare editor and passes it nothing from this object.
 */
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.scm.common;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// The compare options the explorer hands to the compare operation: the tool and the settings
    /// chosen in the console. Save stores the settings in the shell preferences.
    /// </summary>
    public sealed class WinExplorerCompareOptions : IExternalCompareOptions
    {
        /// <summary>
        /// Neither may be null, because every property of the matching group dereferences it; both
        /// are kept for the life of the object.
        /// </summary>
        private readonly IExternalCompareTool tool;
        private readonly IExternalCompareConfiguration configuration;

        public WinExplorerCompareOptions(IExternalCompareTool tool, IExternalCompareConfiguration configuration)
        {
            this.tool = tool;
            this.configuration = configuration;
        }

        /// <summary>
        /// Tool-side settings: the executable and argument strings for two-way, three-way and auto
        /// compare, each mode with a flag telling whether the tool supports it.
        /// </summary>
        public string Name { get { return tool.Name; } set { tool.Name = value; } }
        public string DisplayName { get { return tool.DisplayName; } set { tool.DisplayName = value; } }
        public bool SupportsCompare { get { return tool.SupportsCompare; } set { tool.SupportsCompare = value; } }
        public string TwoWayExecutable { get { return tool.TwoWayExecutable; } set { tool.TwoWayExecutable = value; } }
        public string TwoWayLocalArguments { get { return tool.TwoWayLocalArguments; } set { tool.TwoWayLocalArguments = value; } }
        public string TwoWayRemoteArguments { get { return tool.TwoWayRemoteArguments; } set { tool.TwoWayRemoteArguments = value; } }
        public bool SupportsThreeWayCompare { get { return tool.SupportsThreeWayCompare; } set { tool.SupportsThreeWayCompare = value; } }
        public string ThreeWayExecutable { get { return tool.ThreeWayExecutable; } set { tool.ThreeWayExecutable = value; } }
        public string ThreeWayArguments { get { return tool.ThreeWayArguments; } set { tool.ThreeWayArguments = value; } }
        public bool SupportsAuto { get { return tool.SupportsAuto; } set { tool.SupportsAuto = value; } }
        public string AutoExecutable { get { return tool.AutoExecutable; } set { tool.AutoExecutable = value; } }
        public string AutoArguments { get { return tool.AutoArguments; } set { tool.AutoArguments = value; } }

        /// <summary>
        /// Configuration-side settings: whether the external editor and the external auto tool are
        /// used, each with a filter string and an integer filter instruction, plus the compare
        /// properties string.
        /// </summary>
        public bool UseExternalEditor { get { return configuration.UseExternalEditor; } set { configuration.UseExternalEditor = value; } }
        public int ExternalEditorFilterInstruction { get { return configuration.ExternalEditorFilterInstruction; } set { configuration.ExternalEditorFilterInstruction = value; } }
        public string ExternalEditorFilter { get { return configuration.ExternalEditorFilter; } set { configuration.ExternalEditorFilter = value; } }
        public bool UseExternalAuto { get { return configuration.UseExternalAuto; } set { configuration.UseExternalAuto = value; } }
        public int ExternalAutoFilterInstruction { get { return configuration.ExternalAutoFilterInstruction; } set { configuration.ExternalAutoFilterInstruction = value; } }
        public string ExternalAutoFilter { get { return configuration.ExternalAutoFilter; } set { configuration.ExternalAutoFilter = value; } }
        public string CompareProperties { get { return configuration.CompareProperties; } set { configuration.CompareProperties = value; } }

        /// <summary>
        /// The tool and settings are the console's own objects, so there is nothing to read first.
        /// </summary>
        public void PreOpen()
        {
        }

        /// <summary>
        /// The call takes no argument, so none of this object's values is handed over directly.
        /// </summary>
        public void Save()
        {
            RTCShellPreferencesManager.DefaultInstance.StoreExternalCompareEditor();
        }
    }
}
