using com.ibm.team.foundation.core.preferences;
using System;
using System.ComponentModel;

namespace com.ibm.team.msscci.common.@internal.preferences
{
    /// <summary>
    /// This class manages the SCCI language preference.
    /// </summary>
    public class MsScciLanguagePreference : INotifyPropertyChanged
    {
        /// <summary>
        /// The default preference for if the language of the GUI should match windows.
        /// </summary>
        public static readonly bool DEFAULT_PREFERENCE_USE_WIN_LANG = true;
        
        /// <summary>
        /// The name of the file that we use to store the user's preferences.
        /// </summary>
        private static readonly string PREFERENCES_FILE_NAME = "msscci_language.prefs";

        /// <summary>
        /// JFS language preference type.
        /// </summary>
        private static readonly string PREFERENCE_TYPE_LANG = "msscci_lang";

        /// <summary>
        /// The preference for if the language of the GUI should match windows.
        /// </summary>
        public static readonly string PREFERENCE_LANGUAGE = "msscci_ui_lang_is_win";

        /// <summary>
        /// The internal variable corresponding to the users preference.
        /// </summary>
        private bool m_useWinLanguage = DEFAULT_PREFERENCE_USE_WIN_LANG;  
      
        /// <summary>
        /// Required for notification to subscribers that a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
  
       #region --- CTOR ---
            
        /// <summary>
        /// The constructor for the MsScciLanguagePreference class.
        /// </summary>
        public MsScciLanguagePreference()
        {
            // Load and Save read the child setting without checking for null, so the group and its
            // child must exist before either runs.
            CreatePreferenceFileIfNecessary();
        }

        #endregion --- CTOR ---

        #region --- PROPERTIES ---

        /// <summary>
        /// This flag indicates if the language of the GUI should match the Windows language.
        /// </summary>
        public bool UseWinLanguageForUI
        {
            // Re-reads the stored preference on every get, so the field only caches the last
            // loaded value.
            get { LoadLanguagePreferences(); return m_useWinLanguage; }
            // Field first, then save, then notify, so a subscriber reading the property during the
            // event gets the value just stored.
            set { m_useWinLanguage = value; SaveLanguagePreferences(); this.NotifyPropertyChanged(PREFERENCE_LANGUAGE); }
        }

        #endregion --- PROPERTIES ---

        #region --- PRIVATE METODS ---

        /// <summary>
        /// Required for notification to subscribers that a property value has changed
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }         

        /// <summary>
        /// Creates a file contains the default preference values, if it does not already exist.
        /// </summary>
        private static void CreatePreferenceFileIfNecessary()
        {
            UserPreferences upReferences = UserPreferences.GetCurrentPreferences(PREFERENCES_FILE_NAME);

            UserPreference[] upLanguage = upReferences.GetPreferences(PREFERENCE_TYPE_LANG);
            UserPreference upLangPref = null;
            UserPreference upLang = null;
            // Only the first group of this type is used; any further groups are dropped when the
            // preferences are cleared below.
            if (upLanguage != null && upLanguage.Length > 0)
            {
                upLangPref = upLanguage[0];
                if (upLangPref != null)
                {
                    upLang = upLangPref.GetChildPreference(PREFERENCE_LANGUAGE, PREFERENCE_LANGUAGE);
                }
            }
            if (upLangPref == null)
            {
                upLangPref = new UserPreference(PREFERENCE_TYPE_LANG, PREFERENCE_TYPE_LANG);
            }

            // An existing child keeps its stored value; only a missing one is created with the
            // default, written as "True" by bool.ToString.
            if (upLang == null)
            {
                upLang = new UserPreference(PREFERENCE_LANGUAGE, PREFERENCE_LANGUAGE);
                upLang.Put(PREFERENCE_LANGUAGE, DEFAULT_PREFERENCE_USE_WIN_LANG.ToString());
            }
            // Clearing before re-adding leaves the group with exactly one child, the language
            // setting.
            upLangPref.Clear();
            upLangPref.AddChildPreference(upLang);

            // Clears every group in this file, so the file ends up holding only the language
            // group. The file is saved on every construction, even when nothing was missing.
            upReferences.ClearPreferences();
            upReferences.AddPreference(upLangPref);

            upReferences.Save();
        }

        /// <summary>
        /// Load the preferences regrading the GUI language.
        /// </summary>
        public void LoadLanguagePreferences()
        {
            UserPreferences upReferences = UserPreferences.GetCurrentPreferences(PREFERENCES_FILE_NAME);

            UserPreference[] upLanguage = upReferences.GetPreferences(PREFERENCE_TYPE_LANG);
            // With no language group, the field keeps whatever value it already had.
            if (upLanguage != null && upLanguage.Length > 0)
            {
                UserPreference upLangPref = upLanguage[0];
                UserPreference upLang = upLangPref.GetChildPreference(PREFERENCE_LANGUAGE, PREFERENCE_LANGUAGE);

                bool bValue = false;
                // TryParse accepts "true" or "false" in any letter case; anything else, including
                // a null string, falls back to the default.
                if (Boolean.TryParse(upLang.Get(PREFERENCE_LANGUAGE), out bValue))
                {                        
                    m_useWinLanguage = bValue;
                }
                else
                {
                    m_useWinLanguage = DEFAULT_PREFERENCE_USE_WIN_LANG;
                }
            }
        }

        /// <summary>
        /// Save the preferences regrading the GUI language.
        /// </summary>
        public void SaveLanguagePreferences()
        {
            UserPreferences upReferences = UserPreferences.GetCurrentPreferences(PREFERENCES_FILE_NAME);

            UserPreference[] upLanguage = upReferences.GetPreferences(PREFERENCE_TYPE_LANG);
            // With no language group nothing is written, and the new value lives only in the
            // field.
            if (upLanguage != null && upLanguage.Length > 0)
            {
                UserPreference upLangPref = upLanguage[0];
                UserPreference upLang = upLangPref.GetChildPreference(PREFERENCE_LANGUAGE, PREFERENCE_LANGUAGE);

                upLang.Put(PREFERENCE_LANGUAGE, m_useWinLanguage.ToString());

                // Rewrites the file to this single group, dropping any others of the same file.
                upReferences.ClearPreferences();
                upReferences.AddPreference(upLangPref);
                upReferences.Save();
            }
        }

        #endregion --- PRIVATE METODS ---
    }
}
