using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Exposes a shared message as a static field.
    /// </summary>
    public static class UiUtilsCommonResources
    {
        /// <summary>
        /// Read once when the class is first used; later changes to the resource culture are not
        /// reflected.
        /// </summary>
        public static readonly string Operation_in_progress = UiUtilsResources.Operation_in_progress_message;

        /// <summary>
        /// The prompt of the error report while no entry is selected.
        /// </summary>
        public static readonly string SelectEntryToShowError = UiUtilsResources.SelectEntryToShowError;

        /// <summary>
        /// The label of the button that skips the step asked about and goes on.
        /// </summary>
        public static readonly string SkipAndContinue = UiUtilsResources.SkipAndContinue;
    }
}
