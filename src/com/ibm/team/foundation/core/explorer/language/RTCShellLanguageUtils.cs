/*
 * Picks the user interface culture from the shell's general preferences and hands it back either
 * as a CultureInfo or as its culture name.
 */
using com.ibm.team.foundation.core.explorer.preferences;
using System.Globalization;

namespace com.ibm.team.foundation.core.explorer.language
{
    public class RTCShellLanguageUtils
    {

        public static string GetLangIdFromPreferences()
        {
            return GetUICultureFromPreferences().Name;
        }

        public static CultureInfo GetUICultureFromPreferences()
        {
            // When SameAsWindows is false the stored LangId picks the language; otherwise the
            // current thread's UI culture is used as it is.
            if( !RTCShellPreferencesManager.DefaultInstance.GetGeneralPreferences().SameAsWindows )
            {
                return RTCShellLanguage.GetLanguage(RTCShellPreferencesManager.DefaultInstance.GetGeneralPreferences().LangId).GetCultureInfo();
            }
            return CultureInfo.CurrentUICulture;
        }
    }
}
