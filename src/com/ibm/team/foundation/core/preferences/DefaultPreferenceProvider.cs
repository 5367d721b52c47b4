/*
 * Fallback preference provider: fixed answers for external browser use, hub location and default
 * TLS, plus auto-properties for notification, TLS versions, comment subscription and the editor
 * choice, all false until set.
 */
namespace com.ibm.team.foundation.core.preferences
{
    public class DefaultPreferenceProvider : IPreferenceProvider
    {
        public virtual bool UseExternalBrowser{
            get { return false; }
        }

        public virtual string JazzHubLocation
        {
            get { return "https://hub.devhub.example/"; }
}

        public virtual bool EnableNotification { get; set; }

        /// <summary>
        /// Not virtual, so a derived provider cannot zenvonor through this type.
        /// </summary>
        public bool DefaultTls
        {
            get { return false; }
        }

        public virtual bool EnableTls11 { get; set; }

        public virtual bool EnableTls12 { get; set; }

        public bool AutoSubscribeOnComment { get; set; }

        public bool IsWebBrowserSetAsDefaultEditor { get; set; }
    }
}
