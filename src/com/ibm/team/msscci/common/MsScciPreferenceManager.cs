using System;
using System.ComponentModel;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// The MsScciPreferenceManager is a singleton to manage all preferences for the SCCI plugin.
    /// </summary>
    public class MsScciPreferenceManager : INotifyPropertyChanged
    {
        #region --- Members ---

        // This is static to ensure that the SingletonMgr, PersistenceMgr, and MsSccOptions
        // all access the same instance as SCC has only on global instance per session.
        private static MsScciPreferenceManager s_instance;

        #region INotifyPropertyChanged
        /// <summary>
        /// Required for notification to subscribers that a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged
        #endregion Members

        #region --- Constructor and Singleton Access---

        /// <summary>
        /// Static member to create a single instance of preference managers.
        /// </summary>
        static MsScciPreferenceManager()
        {
            // The runtime runs a static constructor once, before the first use of the type, and
            // other threads wait for it, so one instance exists per application domain.
            if (s_instance == null)
            {
                s_instance = new MsScciPreferenceManager();
            }
        }

        /// <summary>
        /// The MsScciPreferenceManager should only be acceded via the 
        /// public static property DefaultInstance.
        /// </summary>
        private MsScciPreferenceManager() : base()
        {
            // Creating the language preference also writes its file with defaults, which its Load
            // and Save require.
            ExternalCompareToolPreferences =
                new ExternalCompareToolPreferences();
            SccPreferences = new MsScciSccPreferences();
            // SCC and language changes are raised again from the manager under the same property
            // name; compare tool preferences are not subscribed and are not forwarded.
            SccPreferences.PropertyChanged += this.PropertyChangedCb;

            LanguagePreference = new MsScciLanguagePreference();
            LanguagePreference.PropertyChanged += this.PropertyChangedCb;

            /* Fill the ExternalCompareToolPreferences with default values and try
            * to restore old values */
            ExternalCompareToolPreferences.FillWithDefaultValues();

            LoadPreferences();
        }

        /// <summary>
        /// The only access point to the MsScciPreferenceManager.<br>
        /// Do not create preference managers from elsewhere.<br>
        /// This is mandatory for SCC.
        /// </summary>
        /// <value>
        /// The MsScciPreferenceManager has become a singleton class.
        /// You should access it as following:
        /// <code>MsScciPreferenceManager.DefaultInstance</code>
        /// </value>
        public static MsScciPreferenceManager DefaultInstance
        {
            get
            {
                // Set by the static constructor before any access; if that constructor throws,
                // every later use of the type throws TypeInitializationException.
                return s_instance;
            }
        }
        #endregion --- CTOR ---

        #region --- Properties ---
        
        /// <summary>
        /// This property holds the external compare tool preferences of SCCI.
        /// </summary>
        public ExternalCompareToolPreferences ExternalCompareToolPreferences { get; private set; }

        /// <summary>
        /// This property holds the scc preferences of SCCI.
        /// </summary>
        public MsScciSccPreferences SccPreferences { get; private set; }

        /// <summary>
        /// This property holds the language preference of SCCI.
        /// </summary>
        public MsScciLanguagePreference LanguagePreference { get; private set; }

        #endregion --- Properties ---

        #region --- Notification Methods ---
       
        /// <summary>
        /// Required for notification to subscribers that a property value has changed
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                // The sender is the manager, not the preference group, so subscribers can tell
                // which setting changed only by the property name.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
  
        /// <summary>
        /// Event handler to route INotifyPropertyChanged events
        /// </summary>
        private void PropertyChangedCb(Object sender, PropertyChangedEventArgs e)
        {
            // Events with a null or empty name, which by convention mean all properties changed,
            // are dropped here and not forwarded.
            if (e != null && !String.IsNullOrEmpty(e.PropertyName))
            {
                NotifyPropertyChanged(e.PropertyName);
            }
        }
        #endregion --- Notification Methods ---

        #region --- Preference Methods ---
        /// <summary>
        /// Load the preferences via User Preference static class.
        /// </summary>
        private void LoadPreferences()
        {
            SccPreferences.LoadSccPreferences();
            LanguagePreference.LoadLanguagePreferences();
            ExternalCompareToolPreferences.LoadExternalEditorPreferences();
        }

        /// <summary>
        /// Save the scc and language preferences.
        /// </summary>
        internal void SavePreferences()
        {
            // External compare tool preferences are not saved by this method.
            SccPreferences.SaveSccPreferences();
            LanguagePreference.SaveLanguagePreferences();
        }
        #endregion --- Preference Methods ---
    }
}
