/*
 * Event data with a nullable current-work flag, set after construction.
 */
using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    public class CurrentWorkPreferenceEventArgs : EventArgs
    {
        public bool? IsCurrentWorkEnabled { get; set; }
    }
}
