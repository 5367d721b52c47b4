using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// Constants of the work item editors: the extra entries of their combo boxes, and the texts of
    /// their messages (from the work item UI resources).
    /// </summary>
    public static class WorkItemUIConstants
    {
        /// <summary>
        /// The last entry of a combo box that shows only some values; picking it opens a picker
        /// with all values. It is never saved.
        /// </summary>
        public static readonly UIItemDTO MORE_OPTION = new UIItemDTO { Id = "com.ibm.team.workitem.ui.moreOption", Label = WorkItemUILibraryResources.More };

        /// <summary>
        /// The "More" entry of the planned-for combo box; picking it opens the iteration picker.
        /// </summary>
        public static readonly IterationDTO MORE_ITERATION = new IterationDTO { Id = "com.ibm.team.workitem.ui.moreIteration", Label = WorkItemUILibraryResources.More };

        /// <summary>
        /// The entry for no value of a value set; picking it saves an empty value.
        /// </summary>
        public static readonly UIItemDTO UNASSIGNED_OPTION = new UIItemDTO { Id = "com.ibm.team.workitem.ui.unassigned", Label = WorkItemUILibraryResources.TimeStamp_Unassigned_Value, IsNullValue = true };

        /// <summary>
        /// The entry of a combo box that lets the user type any value.
        /// </summary>
        public static readonly UIItemDTO ALLOWANYVALUE_OPTION = new UIItemDTO { Id = "com.ibm.team.workitem.ui.allowAnyValue", Label = WorkItemUILibraryResources.Editor_allowAnyValue };

        public static string REPOSITORY_NULL { get { return WorkItemUILibraryResources.REPOSITORY_NULL; } }

        public static string REPOSITORY_NULL_MessageId { get { return WorkItemUILibraryResources.REPOSITORY_NULL_MessageId; } }

        public static string REPOSITORY_NULL_UserAction { get { return WorkItemUILibraryResources.REPOSITORY_NULL_UserAction; } }

        public static string REPOSITORY_NULL_UserExplanation { get { return WorkItemUILibraryResources.REPOSITORY_NULL_UserExplanation; } }

        public static string ERROR_SAVING_WORK_ITEM { get { return WorkItemUILibraryResources.ERROR_SAVING_WORK_ITEM; } }

        public static string LighweightWorkItemCreator_SAVE_WORK_ITEM { get { return WorkItemUILibraryResources.LighweightWorkItemCreator_SAVE_WORK_ITEM; } }

        public static string LighweightWorkItemCreator_ERROR_SAVING_ATTRIBUTES { get { return WorkItemUILibraryResources.LighweightWorkItemCreator_ERROR_SAVING_ATTRIBUTES; } }

        public static string LighweightWorkItemCreator_INVALID_WORK_ITEM_ID { get { return WorkItemUILibraryResources.LighweightWorkItemCreator_INVALID_WORK_ITEM_ID; } }

        public static string LightweightWorkItemCreator_FillInDetailsLabel { get { return WorkItemUILibraryResources.LightWeightEditor_FillInDetails; } }
    }
}
