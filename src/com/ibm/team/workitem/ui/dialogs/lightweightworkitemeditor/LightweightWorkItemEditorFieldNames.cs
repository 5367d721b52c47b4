/*
 * Holds the display labels for the quick-edit dialog's overview fields, one string per field.
 * LightweightWorkItemEditorPresentation fills them from the editor presentation.
 */
using System;
namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    public class LightweightWorkItemEditorFieldNames
    {
        /// <summary>
        /// Property names matter: labels are set by reflection when a presentation's attribute id
        /// equals the name exactly, so renaming a property stops its label being filled.
        /// </summary>
        public String summary { get; set; }
        public String details { get; set; }
        public String workItemType { get; set; }
        public String internalSeverity { get; set; }
        public String foundIn { get; set; }
        public String category { get; set; }
        public String tags { get; set; }
        public String owner { get; set; }
        public String internalPriority { get; set; }
        public String target { get; set; }
        public String duration { get; set; }
        public String correctedEstimate { get; set; }
        public String timeSpent { get; set; }
        public String description { get; set; }
        public String discussion { get; set; }
    }
}
