using System;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.language;

namespace com.ibm.team.foundation.core.explorer.client
{
    public class WindowsShellLanguageProvider : ILanguageProvider
    {
        #region ILanguageProvider Members

        /// <summary>
        /// return the locale in the RTC format of the lang_Id representation. 
        /// </summary>
        /// <returns></returns>
        public string GetLanguage()
        {
            // Preference ids use a hyphen ("pt-BR"), while the platform expects an underscore
            // ("pt_BR").
            return RTCShellLanguageUtils.GetLangIdFromPreferences().Replace("-", "_"); ;
        }

        #endregion
    }
}
