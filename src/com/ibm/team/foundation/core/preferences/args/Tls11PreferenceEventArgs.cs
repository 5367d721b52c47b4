using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Holds the state pertaining to the TLS 1.1 preference
    /// </summary>
    public class Tls11PreferenceEventArgs : EventArgs
    {
        /// <summary>
        /// if true, TLS 1.1 is enabled.
        /// </summary>
        public bool? IsTls11Enabled { get; set; }
    }
}
