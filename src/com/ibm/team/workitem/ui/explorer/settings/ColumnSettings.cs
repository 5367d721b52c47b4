using System.Collections.Generic;

namespace com.ibm.team.workitem.ui.explorer.settings
{
    /// <summary>
    /// The layout of a work item list: its columns, sorting and grouping, under a name.
    /// </summary>
    public class ColumnSettings
    {
        public ColumnSettings()
        {
            ColumnSpecs = new List<ColumnSpec>();
        }

        /// <summary>
        /// Whether these are the settings used when a list has none of its own.
        /// </summary>
        public bool IsDefault { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public bool IsGrouped { get; set; }

        public string GroupedColumnName { get; set; }

        public GroupingAlgorithm Algorithm { get; set; }

        public bool SortAscending { get; set; }

        public string NestedColumnName { get; set; }

        public string SortOrder { get; set; }

        public List<ColumnSpec> ColumnSpecs { get; set; }
    }
}
