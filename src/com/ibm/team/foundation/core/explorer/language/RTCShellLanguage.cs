/*
 * Models the fixed set of display languages the shell offers, each wrapping a .NET CultureInfo. A
 * dictionary keyed by culture name and a list of the same objects are both built lazily under one
 * static lock. The list is built from the dictionary's values, so each language exists as a single
 * shared instance. GetLanguage looks a name up in that dictionary and falls back to en-US for
 * anything not listed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.ibm.team.foundation.core.explorer.language {
    public class RTCShellLanguage
    {
        private static readonly String EN_US_LOCALE = "en-US"; //$NON-NLS-1$
        /// <summary>
        /// Every entry must be a culture name that CultureInfo.GetCultureInfo accepts and must
        /// appear only once; an unknown name or a duplicate makes building the map throw.
        /// </summary>
        private static readonly string[] SupportedLanguageNames = new string[] {
              EN_US_LOCALE,
              "cs", //$NON-NLS-1$
              "de-DE", //$NON-NLS-1$
              "es-ES", //$NON-NLS-1$
              "fr-FR", //$NON-NLS-1$
              "hu", //$NON-NLS-1$
              "it-IT", //$NON-NLS-1$
              "ja-JP", //$NON-NLS-1$
              "ko", //$NON-NLS-1$
              "pl", //$NON-NLS-1$
              "pt-BR", //$NON-NLS-1$
              "ru", //$NON-NLS-1$
              "tr", //$NON-NLS-1$
              "zh-CN", //$NON-NLS-1$
              "zh-HK",  //$NON-NLS-1$
              "zh-TW"  //$NON-NLS-1$
            };

        /// <summary>
        /// Synchronizaion object to avoid any threading issues with the lazy instantiation of locales.
        /// </summary>
        private static readonly Object LockObj = new Object();
        private static Dictionary<string, RTCShellLanguage> _supportedLanguagesMap;
        private static IList<RTCShellLanguage> _supportedLanguages;
        private readonly CultureInfo _cultureInfo;

        private static Dictionary<string, RTCShellLanguage> SupportedLanguagesMap
        {
            get
            {
                try
                {
                    System.Threading.Monitor.Enter(LockObj);
                    // Built on first access from either property. Monitor is reentrant, so
                    // SupportedLanguages can read this property while it already holds LockObj.
                    if (_supportedLanguagesMap == null)
                    {
                        _supportedLanguagesMap = new Dictionary<string, RTCShellLanguage>();
                        foreach (string name in SupportedLanguageNames)
                        {
                            _supportedLanguagesMap.Add(name,
                                                       new RTCShellLanguage(name));
                        }
                    }
                    return (_supportedLanguagesMap);
                }
                finally
                {
                    System.Threading.Monitor.Exit(LockObj);
                }
            }

        }

        public static IList<RTCShellLanguage> SupportedLanguages
        {
            get
            {
                try
                {
                    System.Threading.Monitor.Enter(LockObj);
                    if (_supportedLanguages == null)
                    {
                        _supportedLanguages = new List<RTCShellLanguage>();
                        foreach (RTCShellLanguage language in SupportedLanguagesMap.Values)
                        {
                            _supportedLanguages.Add(language);
                        }
                    }
                    // The same list instance is returned on every call.
                    return (_supportedLanguages);
                }
                finally
                {
                    System.Threading.Monitor.Exit(LockObj);
                }
            }
        }

        /// <summary>
        /// This function returns the language for the specified langId. If the langId is invalid then default English language is returned.
        /// </summary>
        /// <param name="langId">The language identifier.</param>
        /// <returns></returns>
        public static RTCShellLanguage GetLanguage(string langId)
        {
            // Matching uses the dictionary's default case-sensitive comparer, so de-DE is found
            // but de-de or de fall back to en-US; a null langId makes ContainsKey throw
            // ArgumentNullException.
            if (!SupportedLanguagesMap.ContainsKey(langId))
            {
                return SupportedLanguagesMap[EN_US_LOCALE];
            }
            return SupportedLanguagesMap[langId];
        }

        /// <summary>
        /// Value appears in the Context Menus and Preferences Page
        /// </summary>
        public string Value
        {
            get
            {
                // For de-DE this reads NativeName and then Name, giving something like Deutsch
                // (Deutschland) (de-DE).
                return string.Format("{0} ({1})", _cultureInfo.NativeName, _cultureInfo.Name);
            }
        }

        public string Id
        {
            get;
            // Setting Id later changes neither the culture held nor the dictionary key the
            // instance is stored under.
            set;
        }
        
        /// <param name="id"></param>
        private RTCShellLanguage(string id)
        {
            Id = id;
            // Fixed at construction; GetCultureInfo returns a cached, read-only culture for the
            // name.
            _cultureInfo = CultureInfo.GetCultureInfo(id);
        }

        /// <returns></returns>
        public CultureInfo GetCultureInfo()
        {
            return _cultureInfo;
        }
    }
}
