using System;

namespace com.ibm.team.scm.common.preferences
{
    /// <summary>
    /// EventArgs for when a scm preference changes so that other parts 
    /// of the system can deal with the new setting.
    /// </summary>
    public class ScmPreferencesEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets the type of preference that changed.
        /// </summary>
        public ScmPreferenceType PreferenceType { get; private set; }

        /// <summary>
        /// Gets the value that the perference has before the change or after the change.
        /// </summary>
        public bool Value { get; private set; }

        /// <summary>
        /// Constructor for the ScmPreferencesEventArgs.
        /// </summary>
        /// <param name="preferenceType">The preference type value.</param>
        /// <param name="value">The preference value, new or old.</param>
        public ScmPreferencesEventArgs(ScmPreferenceType preferenceType, bool value)
        {
            // Value can hold the old setting or the new one, depending on the sender. The type
            // does not record which of the two it is.
            this.PreferenceType = preferenceType;
            this.Value = value;
        }
    }
}
