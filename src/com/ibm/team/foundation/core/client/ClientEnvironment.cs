/*
 * Holds process-wide client settings and service objects in static fields behind static
 * properties, so any code can reach the current language, preference, install-location,
 * notification, feature and theme services without passing them around. Each service getter
 * creates its built-in default on the first read when nothing was assigned, and a host can replace
 * any service through its setter. The context and mode values start as VS and Advanced, and help
 * stays off until enabled.
 */
using System.Windows;
using System.Windows.Interop;

using Microsoft.Win32;

namespace com.ibm.team.foundation.core.client
{
    public class ClientEnvironment
    {
        private static ClientContext clientContext = ClientContext.VS;

        private static ModeOfOperation _modeOfOperation = ModeOfOperation.Advanced;

        private static ILanguageProvider provider;
        private static IApplicationPreferencesStore prefStore;
        private static IInstallRegistryProvider regProvider;
        private static INotificationProvider notificationProvider;
        private static bool isHelpSystemEnabled;
        private static com.ibm.team.foundation.core.preferences.IPreferenceProvider preferenceManager;
        private static IFeatureManager featureManager;
        private static IThemeManager themeManager;

        public static ClientContext ClientContext
        {
            get { return ClientEnvironment.clientContext; }
            set { ClientEnvironment.clientContext = value; }
        }

        public static ModeOfOperation ModeOfOperation
        {
            get { return ClientEnvironment._modeOfOperation; }
            set { ClientEnvironment._modeOfOperation = value; }
        }

        public static ILanguageProvider CurrentLanguageProvider
        {
            get
            {
                // The default is created only when no provider is set, and assigning null later
                // makes the next read create a fresh default.
                if (provider == null) 
                {
                    provider = new DefaultLanguageProvider();
                }
                return provider; 
            }
            set { provider = value; }
        }

        /// <summary>
        /// Same lazy pattern as CurrentLanguageProvider: a replacement set before the first read
        /// keeps the default from ever being built.
        /// </summary>
        public static IApplicationPreferencesStore CurrentApplicationPreferencesStore
        {
            get 
            {
                if (prefStore == null)
                {
                    prefStore = new DefaultApplicationPreferencesStore();
                }
                return prefStore; 
            }
            set { prefStore = value; }
        }

        /// <summary>
        /// The default provider reads the registry again on every path request, so swapping the
        /// provider changes all later path lookups.
        /// </summary>
        public static IInstallRegistryProvider CurrentApplicationInstallRegistry
        {
            get 
            {
                if (regProvider == null)
                {
                    regProvider = new DefaultInstallRegistryProvider();
                }
                return regProvider;
            }
            set { regProvider = value; }
        }
  


        public static INotificationProvider CurrentINotificationProvider
        {
            get { 
                if (notificationProvider==null)
                {
                    notificationProvider = new DefaultNotificationProvider();
                }
                return notificationProvider;
            }
            set { notificationProvider = value; }
        }

        /// <summary>
        /// Plain flag with no lazy default; it stays false until a host sets it.
        /// </summary>
        public static bool IsHelpSystemEnabled
        {
            get { return ClientEnvironment.isHelpSystemEnabled; }
            set { ClientEnvironment.isHelpSystemEnabled = value; }
        }


        /// <summary>
        /// The default created here returns fixed values for most of its settings, and only its
        /// auto-properties can change after creation.
        /// </summary>
        public static   com.ibm.team.foundation.core.preferences.IPreferenceProvider CurrentPreferenceProvider
        {
            get 
            {
                if (preferenceManager == null)
                {
                    preferenceManager = new com.ibm.team.foundation.core.preferences.DefaultPreferenceProvider();
                }
                return preferenceManager ; 
            }
            set { preferenceManager = value; }
        }

        public static IFeatureManager FeatureManager
        {
            get 
            {
                if (featureManager == null)
                {
                    featureManager = new DefaultFeatureManager();
                }
                return featureManager; 
            }
            set { featureManager = value; }
        }

 
        public static IThemeManager ThemeManager
        {
            get 
            {
                if (themeManager == null)
                {
                    themeManager = new DefaultThemeManager();
                }
                return themeManager; 
            }
            set { themeManager = value; }
        }


    }
}
