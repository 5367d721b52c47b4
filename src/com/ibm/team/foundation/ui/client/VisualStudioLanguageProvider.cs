using System.Globalization;
using com.ibm.team.foundation.core.client;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.client
{
    /// <summary>
    /// ILanguageProvider for Visual Studio: the language is the one the IDE shows its UI in.
    /// </summary>
    public class VisualStudioLanguageProvider : ILanguageProvider
    {
        #region ILanguageProvider Members

        /// <summary>
        /// Returns the IDE's UI locale in the lang_Id form ("pt_BR"). When the shell gives no
        /// locale, the UI culture of the calling thread is used.
        /// </summary>
        public string GetLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            IUIHostLocale hostLocale = Package.GetGlobalService(typeof(SUIHostLocale)) as IUIHostLocale;
            uint lcid;
            if (hostLocale != null && ErrorHandler.Succeeded(hostLocale.GetUILocale(out lcid)) && lcid != 0)
            {
                culture = new CultureInfo((int)lcid);
            }
            return culture.Name.Replace('-', '_');
        }

        #endregion
    }
}
