namespace com.ibm.team.process.ui.web
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Registry for browser forms
    /// </summary>
    public class BrowserFormsRegistry
    {
        private static BrowserFormsRegistry instance = null;

        private static object lockInstance = new Object();

        private static object registrylock = new Object();

        private readonly Dictionary<String, String> registry = new Dictionary<String, String>(2);

        /// <summary>
        /// Returns the default browser form registry instance
        /// </summary>
        public static BrowserFormsRegistry DefaultInstance
        {
            get
            {
                // The check and the creation happen inside one lock, so concurrent first callers
                // all receive the same instance.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new BrowserFormsRegistry();
                    }
                }
                return instance;
            }           
        }

        private BrowserFormsRegistry()
        {
            /* Private constructor for singleton creation */
        }

        /// <summary>
        /// Register browser form with exe name
        /// </summary>
        /// <param name="identifier">the identifier that identifies a specific browser form</param>
        /// <param name="exeName">the exe name of the exe handling this type of browser form</param>
        public void RegisterBrowserForms(String identifier, String exeName)
        {
            lock (registrylock)
            {
                // A null or empty identifier is silently ignored, so nothing is registered under
                // it.
                if (!String.IsNullOrEmpty(identifier))
                {
                    // Registering an identifier again replaces its earlier executable name; the
                    // last registration wins.
                    if (registry.ContainsKey(identifier))
                    {
                        registry.Remove(identifier);
                    }
                    registry.Add(identifier, exeName);
                }
            }
        }


        /// <summary>
        /// Fetch the exe name for a specific browser form
        /// </summary>
        /// <param name="identifier">the identifier that identifies a specific browser form</param>
        /// <returns>the exe name or null</returns>
        public String GetBrowserForm(String identifier)
        {
            // Reads take the same lock as registration, so a lookup never sees the dictionary
            // halfway through an update.
            lock (registrylock)
            {
                // Returns null for an identifier that was never registered.
                if (registry.ContainsKey(identifier))
                {
                    return registry[identifier];
                } 
            }
            return null;
        }
    }
}
