/*
 * Reports the current UI culture name with every dash turned into an underscore, e.g. "en-US"
 * becomes "en_US" and "zh-Hant-TW" becomes "zh_Hant_TW".
 */
using System;
using System.Globalization;


namespace com.ibm.team.foundation.core.client
{
    class DefaultLanguageProvider : ILanguageProvider
    {
        public string GetLanguage()
        {
            string lan =    CultureInfo.CurrentUICulture.Name.Replace('-','_');
            return lan;
        }
    }
}
