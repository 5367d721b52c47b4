/*
 * Gives the UI language as a culture name joined by an underscore. It uses the current Windows UI
 * culture when the preference allows it and falls back to en_US otherwise.
 */
using System;

using com.ibm.team.foundation.core.client;
using com.ibm.team.msscci.common.@internal.preferences;

namespace com.ibm.team.msscci.clientenv
{
    internal class LanguageProvider : ILanguageProvider
    {
        public string GetLanguage()
        {
            if (MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI)
            {
                System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentUICulture;
                // For example, "de-DE" becomes "de_DE".
                return ci.Name.Replace('-', '_');
            }
            else
            { 
                return "en_US";
            }
        }
    }
}
