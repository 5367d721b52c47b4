namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// A control shown inside a dynamic expander section. The section loads and refreshes it and
    /// gives it a delegate through which it reports when it is busy.
    /// </summary>
    public interface IExpanderEmbeddedControl
    {
        /// <summary>
        /// Loads the data of the section the first time it is shown.
        /// </summary>
        void LoadData();

        /// <summary>
        /// Fetches the data again.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Shows again the data already fetched.
        /// </summary>
        void RefreshFromCachedData();

        /// <summary>
        /// Sets the delegate the control calls when it becomes busy or idle.
        /// </summary>
        void SetControlStatusChangeDelegate(DynamicContentExpanderItem.SetEmbeddedControlStatus statusDelegate);

        /// <summary>
        /// Stores the section's state in the preferences.
        /// </summary>
        void UpdatePreference(bool isUpdateChildrenTrue);
    }
}
