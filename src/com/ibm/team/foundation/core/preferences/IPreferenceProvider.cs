namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// Foundation level preferences get and set) interface
    /// </summary>
    public interface IPreferenceProvider
    {
        /// <summary>
        /// If this preference is true, then the external web browser as defined by the OS is used, rather than VS embedded browser
        /// </summary>
        bool UseExternalBrowser { get; }
        
        /// <summary>
        /// Repository information
        /// </summary>
        string JazzHubLocation { get; }

        /// <summary>
        /// Default setting for user notifications
        /// </summary>
        bool EnableNotification { get; set; }

        /// <summary>
        /// True (default) if we use the Tls defaults from the machine, otherwise use our preferences.
        /// </summary>
        bool DefaultTls { get; }

        /// <summary>
        /// Setting for whether TLS 1.1 is enabled.
        /// </summary>
        bool EnableTls11 { get; set; }

        /// <summary>
        /// Setting for whether TLS 1.2 is enabled.
        /// </summary>
        bool EnableTls12 { get; set; }

        /// <summary>
        /// Preference for Auto-subscribing to a work item when the user posts a comment
        /// </summary>
        bool AutoSubscribeOnComment { get; set; }

        /// <summary>
        /// Preference for whether the web browser is set as the default editor.
        /// </summary>
        bool IsWebBrowserSetAsDefaultEditor { get; set; }
    }
}
