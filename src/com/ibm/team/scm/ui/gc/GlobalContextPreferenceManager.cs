/*
 * Keeps the global contexts of each sandbox in a user preference store. Each sandbox path has a
 * root preference, with one child preference per location URI holding the display name. The root
 * also holds a currentContext value naming the selected URI. The constructor loads the contexts of
 * one sandbox into a list and marks the current one. SaveGlobalContext and RemoveGlobalContext
 * edit the store through UpdatePreference, and Save writes the store out.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.ui.gc
{
    public class GlobalContextPreferenceManager : AbstractPersistenceManager
    {
        private const string DEFAULT_GLOBAL_CONTEXT_PREFS = "globalcontext.prefs";

        private const string SANDBOXPATH = "sandboxPath";
        private const string LOCATIONURI = "locationUri";
        private const string NAME = "name";

        private const string CURRENTCONTEXT = "currentContext";

        private const int MAX_CONTEXTS = 5;

        private UserPreferences gcPreferences;
        private List<GlobalContext> globalContexts;
        private GlobalContext currentGlobalContext;

        /// <summary>
        /// A null or empty sandbox path throws before the store is opened.
        /// </summary>
        internal GlobalContextPreferenceManager(string sandboxPath)
        {
            if (sandboxPath == null || sandboxPath.Length == 0)
            {
                throw new ArgumentNullException(SANDBOXPATH);
            }

            // The store must be assigned before FetchGlobalContexts runs, because the fetch reads
            // from it.
            this.gcPreferences = UserPreferences.GetCurrentPreferences(DEFAULT_GLOBAL_CONTEXT_PREFS);
            FetchGlobalContexts(sandboxPath);
        }

        /// <summary>
        /// Returns null if the sandbox had no root preference at construction. The list is filled
        /// only by the constructor, so later saves and removals do not change it.
        /// </summary>
        public List<GlobalContext> GetGlobalContexts()
        {
            return globalContexts;
        }

        /// <summary>
        /// Creates the root for the sandbox if it is missing. Any child with the same URI is
        /// replaced, so each URI is stored once. The saved context then becomes the current one,
        /// both in the store and in memory.
        /// </summary>
        public void SaveGlobalContext(GlobalContext globalContext)
        {
            
            UserPreference rootPref = gcPreferences.GetPreferences(SANDBOXPATH, globalContext.SandboxPath);
            if (rootPref == null) /* root pref doesn't exist, create it */
            {
                rootPref = new UserPreference(SANDBOXPATH, globalContext.SandboxPath);
            }

            /* If locationUri is already present, remove it */
            UserPreference contextPref = rootPref.GetChildPreference(LOCATIONURI, globalContext.LocationUri);
            if (contextPref != null)
            {
                rootPref.RemoveChildPreference(contextPref);
            }

            contextPref = new UserPreference(LOCATIONURI, globalContext.LocationUri);
            // Name is the property, so an unnamed context is stored with its URI as the name.
            contextPref.Put(NAME, globalContext.Name);
            rootPref.AddChildPreference(contextPref);

            rootPref.Put(CURRENTCONTEXT, globalContext.LocationUri);
            currentGlobalContext = globalContext;
            // This only updates the store; Save must be called to write it out.
            gcPreferences.UpdatePreference(rootPref);
        }

        private void FetchGlobalContexts(string sandboxPath)
        {
            UserPreference sandboxPref = gcPreferences.GetPreferences(SANDBOXPATH, sandboxPath);
            if (sandboxPref == null)
            {
                return ;
            }

            // Each child's Id is its location URI, and that Id becomes the URI of the rebuilt
            // context.
            UserPreference[] contextPrefs = sandboxPref.GetAllChildPreferencesOfType(LOCATIONURI);
            String currentContextUri = sandboxPref.Get(CURRENTCONTEXT);
            globalContexts = new List<GlobalContext>(contextPrefs.Length);

            foreach (UserPreference contextPref in contextPrefs)
            {
                GlobalContext entry = new GlobalContext(sandboxPath, contextPref.Id, contextPref.Get(NAME));

                // Matches the stored current URI case-sensitively; if nothing matches,
                // currentGlobalContext stays null.
                if (currentContextUri != null && currentContextUri.Equals(contextPref.Id))
                {
                    currentGlobalContext = entry;
                }
                globalContexts.Add(entry);
            }
        }


        public GlobalContext GetCurrentGlobalContext()
        {
            return currentGlobalContext;
        }

        /// <summary>
        /// Returns false when there is no current context, since IsEqual returns false for null.
        /// </summary>
        public Boolean IsCurrentGlobalContext(GlobalContext globalContext)
        {
            return globalContext.IsEqual(currentGlobalContext);
        }

        /// <summary>
        /// Removes only the stored child for this URI. The root's currentContext value and the
        /// loaded list are left as they are. Nothing happens if either the root or the child is
        /// absent.
        /// </summary>
        public void RemoveGlobalContext(GlobalContext globalContext)
        {
            UserPreference rootPref = gcPreferences.GetPreferences(SANDBOXPATH, globalContext.SandboxPath);
            if (rootPref == null)
            {
                return;
            }

            UserPreference childPref = rootPref.GetChildPreference(LOCATIONURI, globalContext.LocationUri);
            if (childPref != null)
            {
                rootPref.RemoveChildPreference(childPref);
                gcPreferences.UpdatePreference(rootPref);
            }
        }

        public override void Save()
        {
            gcPreferences.Save();
        }
    }
}
