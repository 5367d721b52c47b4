using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.calm.foundation.rcp.dto;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Decorates a global context with a user friendly display name to display in the UI.
    /// </summary>
    public class GlobalContextComboData
    {
        /// <summary>
        /// Null stands for the search entry rather than a real context.
        /// </summary>
        private GlobalContext globalContext;

        public GlobalContextComboData(GlobalContext globalContext)
        {
            this.globalContext = globalContext;
        }

        /// <summary>
        /// Return the context. May be null.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public GlobalContext Context
        {
            get { return globalContext; }
        }

        /// <summary>
        /// The user friendly display name. If the context is null, the display name is the "Search for global contexts" string.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get
            {
                if (globalContext == null)
                {
                    return SCMUILibraryResources.OpenOrRemoveRelatedArtifactsLinkedToFileDialog_SelectGC;
                }
                return globalContext.Name;
            }
        }

        /// <summary>
        /// Compares one <see cref="GlobalContextComboData"/> to another.
        /// </summary>
        /// <param name="gcComoboData">the comparitor.</param>
        /// <returns><code>true</code> if the contexts are the same.</returns>
        public bool IsEqual(GlobalContextComboData gcComoboData)
        {
            if (gcComoboData == null)
            {
                return false;
            }

            if (globalContext == null && gcComoboData.Context != null)
            {
                return false;
            }

            if (globalContext == null)
            {
                return true;
            }

            return globalContext.IsEqual(gcComoboData.globalContext);
        }
    }

    /// <summary>
    /// Contains the guts of initializing and maintaining global context combo data used in review points and compares.
    /// </summary>
    public class GlobalContextUtil
    {
        private const int MAX_STORED_GC_CONTEXT = 5; // Keep no more than 5 global context entries
        private const string RICH_CLIENT_PARAMETER = "?richclient=true";

        /// <summary>
        /// Takes the <see cref="GlobalContextPreferenceManager"/> and initializes a collection of <see cref="GlobalContextComboData"/>.
        /// </summary>
        /// <param name="gcPreferenceManager">The preference manager.</param>
        /// <param name="gcSelected">The <see cref="GlobalContext"/> that matches the global context in preferences.</param>
        /// <returns>A collection of <see cref="GlobalContextComboData"/></returns>
        public static ObservableCollection<GlobalContextComboData> FetchGlobalContexts(GlobalContextPreferenceManager gcPreferenceManager, out GlobalContextComboData gcSelected)
        {
            // Stays null when no stored context is the current one.
            gcSelected = null;
            ObservableCollection<GlobalContextComboData> globalContextData = new ObservableCollection<GlobalContextComboData>();

            List<GlobalContext> gcs = gcPreferenceManager.GetGlobalContexts();
            if (gcs != null)
            {
                GlobalContextComboData gcSelectedData;
                foreach (GlobalContext gc in gcs)
                {
                    gcSelectedData = new GlobalContextComboData(gc);
                    globalContextData.Add(gcSelectedData);
                    if (gcPreferenceManager.IsCurrentGlobalContext(gc))
                    {
                        gcSelected = gcSelectedData;
                    }
                }
            }

            // always add the search context option
            globalContextData.Add(new GlobalContextComboData(null));

            return globalContextData;
        }

        /// <summary>
        /// Performs sanity checks and calls the global context picker UI.
        /// </summary>
        /// <param name="gcPreferenceManager">The preference manager.</param>
        /// <param name="globalContextData">The data to get the selection, with search context at the last index.</param>
        /// <returns>The selected data.</returns>
        public static GlobalContextComboData SelectGlobalContext(ITeamRepository repository, string sandboxPath, GlobalContextPreferenceManager gcPreferenceManager,
            ref ObservableCollection<GlobalContextComboData> globalContextData, IFilesystemRestClient client, Dispatcher dispatcher)
        {
            // create OSLC picker dialog parameter    
            if (!LoginToRepository(ref repository, dispatcher))
            {
                return null;
            }

            ParmsGlobalConfigurationDialog parm = new ParmsGlobalConfigurationDialog();
            parm.repositoryUris = new String[1];
            parm.repositoryUris[0] = repository.ConnectionInfo.RepositoryURI;

            OslcDialog_DTO[] gcConfigDialogDTO = client.getGlobalConfigurationDialogs(parm, new NullProgressMonitor());
            // fail to get response from server
            if (gcConfigDialogDTO == null || gcConfigDialogDTO.Length == 0)
            {
                Uri uri = new Uri(repository.ConnectionInfo.RepositoryURI);
                MessageDialog.SimpleErrorMessage(null, SCMUILibraryResources.SearchingForGlobalContexts, string.Format(SCMUILibraryResources.GlobalContextConfiguration_Error, uri.Host));
                return null;
            }

            StringBuilder url = new StringBuilder(gcConfigDialogDTO[0].DialogUri).Append(RICH_CLIENT_PARAMETER);

            OslcUtil.OslcDataInput input = new OslcUtil.OslcDataInput { ConsumerRepoUri = repository.ConnectionInfo.RepositoryURI, IsCreateRequestTrue = false };
            PickerDescriptionDTO pickerDescriptor = new PickerDescriptionDTO { Url = url.ToString(), WidthHint = gcConfigDialogDTO[0].HintWidth, HeightHint = gcConfigDialogDTO[0].HintHeight, Title = gcConfigDialogDTO[0].Title, Label = gcConfigDialogDTO[0].Label };

            OslcUtil.SetSessionCookies(repository);
            // pop up the picker dialog
            List<OslcUtil.OslcDataResult> defaultGlobalConfiguration = OslcUtil.ProcessOslcPicker(input, pickerDescriptor, false, null);

            if (defaultGlobalConfiguration.Count == 0)
            {
                return null;
            }

            GlobalContextComboData gcSelected = null;
            // Check if any item selected in the global context dialog is already in the stored global context list, if yes, ignore it
            for (int index = defaultGlobalConfiguration.Count - 1; index >= 0; index--)
            {
                OslcUtil.OslcDataResult item = defaultGlobalConfiguration[index];
                foreach (GlobalContextComboData comboData in globalContextData)
                {
                    if (comboData.Context != null)
                    {
                        GlobalContext gc = new GlobalContext(sandboxPath, item.LinkUri, item.LinkLabel);
                        if (comboData.Context.IsEqual(gc))
                        {
                            defaultGlobalConfiguration.RemoveAt(index); // list is now smaller
                            gcSelected = comboData; // selected data which is already in the storage list
                            break;
                        }
                    }
                }
            }

            if (defaultGlobalConfiguration.Count == 0)
            {
                return gcSelected; // if everything were duplicated then return the data which is already in the storage list
            }

            // Stored contexts (excluding the search entry) plus the new ones. For example, 4
            // stored and 3 new gives 7, so 2 of the oldest entries are evicted.
            int storedItemsToMove = globalContextData.Count - 1 + defaultGlobalConfiguration.Count;
            List<GlobalContextComboData> removeItems = new List<GlobalContextComboData>();

            int removeItemsCount = storedItemsToMove > MAX_STORED_GC_CONTEXT ? Math.Min(storedItemsToMove - MAX_STORED_GC_CONTEXT, globalContextData.Count - 1) : 0;
            int count = globalContextData.Count - 1;
            for (int removeItemIndex = 0; removeItemIndex < removeItemsCount; removeItemIndex++)
            {
                // Takes entries from just before the search entry, meaning the ones at the end of
                // the list, which are removed from both the preferences and the combo.
                removeItems.Add(globalContextData[count - 1]); // last item is search context
                count--;
            }

            // remove items from the end of the list
            foreach (GlobalContextComboData removeData in removeItems)
            {
                gcPreferenceManager.RemoveGlobalContext(removeData.Context);
                globalContextData.Remove(removeData);
            }

            // add the selected gcs in the front of the list ignoring the search item at the end of the list
            int insertIndex = globalContextData.Count - 1;
            foreach (OslcUtil.OslcDataResult result in defaultGlobalConfiguration)
            {
                // Caps additions so the stored count never exceeds five, even when more than five
                // were picked at once.
                if (insertIndex >= MAX_STORED_GC_CONTEXT)
                {
                    break;
                }

                GlobalContext gc = new GlobalContext(sandboxPath, result.LinkUri, result.LinkLabel);
                gcSelected = new GlobalContextComboData(gc);
                // Each new context goes to the front, so the last one picked ends up first and is
                // the one returned.
                globalContextData.Insert(0, gcSelected);
                gcPreferenceManager.SaveGlobalContext(gc);
                insertIndex++;
            }

            return gcSelected;
        }

        /// <summary>
        /// Ensures the user is logged in to the repository.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="dispatcher">The current dispatcher.</param>
        /// <returns>True if the user is logged in.  Otherwise false.</returns>
        public static bool LoginToRepository(ref ITeamRepository repository, Dispatcher dispatcher)
        {
            // A null repository or connection info passes a null URL to the validation.
            string repositoryUrl = repository != null && repository.ConnectionInfo != null ? repository.ConnectionInfo.RepositoryURI : null;
            repository = RepositoryConnectionUtils.ValidateRepositoryConnection(dispatcher, repositoryUrl);
            return CommonLoginUtils.IsRepoLoggedIn(repository);
        }
    }
}
