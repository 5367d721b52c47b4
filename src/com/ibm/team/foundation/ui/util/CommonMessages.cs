/*
 * Gathers shared UI strings as static fields filled from the UiUtilsResources class: button
 * captions, titles, and messages for cancel, error, progress, loading, saving, filtering and
 * unimplemented features.
 */
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui.util
{
    /// <summary>
    /// Standard messages that are shown in RTC
    /// </summary>
    public static class CommonMessages
    {
        /// <summary>
        /// Each field is read once, when the class is first initialized, so a later change of UI
        /// culture does not update it. The fields are not readonly, so any code can reassign them
        /// for the whole process.
        /// </summary>
        public static string OK_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_ok;
        public static string CANCEL_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_cancel;
        public static string YES_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_yes;
        public static string NO_BUTTON_NAME = UiUtilsResources.BasicMessageDialog_button_no;

        public static string CANCELED_OPERATION_MESSAGE = UiUtilsResources.Canceled_operation_Message;

        public static string CANCELED_OPERATION_TITLE = UiUtilsResources.Canceled_Operation_Title;

        public static string ERROR_TITLE = UiUtilsResources.EmbeddedProgressViewer_error_title;

        public static string ERROR_EXECUTING_OPERATION_MESSAGE = UiUtilsResources.Error_executing_operation_message;

        public static string OPERATION_PROGRESS_MESSAGE = UiUtilsResources.Operation_in_progress_message;

        public static string PROGRESS_MONITOR_DIALOG_TITLE = UiUtilsResources.ProgressMonitorDialog_dialog_title;

        /// <summary>
        /// This field, Saving_Message and SavingProgressMsg break the all-caps naming, and callers
        /// must use these exact names.
        /// </summary>
        public static string ProblemBuildingProjects = UiUtilsResources.ProblemBuildingProjects;

        public static string FILTER_BUTTON_NAME = UiUtilsResources.Button_Filter;
        public static string ENABLE_FILTER_TEXT = UiUtilsResources.Filter_Enable;
        public static string DISABLE_FILTER_TEXT = UiUtilsResources.Filter_Disable;
        public static string LOADING_MESSAGE = UiUtilsResources.LOADING_MESSAGE;
        public static string Saving_Message = UiUtilsResources.Saving_Message;
        public static string SavingProgressMsg = UiUtilsResources.SavingProgressMsg;

        public static string TO_BE_IMPLEMENTED = UiUtilsResources.TO_BE_IMPLEMENTED;

        public static string FEATURE_NOT_IMPLEMENTED_TITLE = UiUtilsResources.Feature_Not_Implemented_Title;
        public static string FEATURE_NOT_IMPLEMENTED_MESSAGE = UiUtilsResources.Feature_Not_Implemented_Message;
        public static string PRODUCT_DETAILS = UiUtilsResources.ProductDetails;
    }
}
