using System;

namespace com.ibm.team.foundation.core.preferences.args
{
    /// <summary>
    /// Holds the state pertaining to the TLS 1.2 preference
    /// </summary>
    public class Tls12PreferenceEventArgs : EventArgs
    {
        /// <summary>
        /// if true, TLS 1.2 is enabled.
        /// </summary>
        public bool? IsTls12Enabled { get; set; }
    }
}
