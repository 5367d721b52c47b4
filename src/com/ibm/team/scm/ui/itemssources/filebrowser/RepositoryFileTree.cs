using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using com.ibm.team.repository.common;
using System.Diagnostics;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.resources;
using System.Windows;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using System.ComponentModel;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    // The RepositoryFileTree clas is the main driver for building and showing
    // the repository tree within the Active Workspace or Baselines. 
    //
    // The model (input) for RepositoryFileTree is an instance of the ParmsRepositoryFileBrowser
    // class. An instance of the ParmsRepositoryFileBrowser must be constructed and initialized
    // with the repository uri, workspace id, componentid and sourceItemtype (COMPONENT, FOLDER, SYMLINK)
    //
    // Construction and initialization of the RepositoryFileTree involves populating
    // the ParmsRepositoryFileBrowser with the required information and then calling the InitializeTree
    // method on RepositoryFileTree.
    //
    // During the processing of the InitializeTree method, the RepositoryFileTree kicks off a background load
    // of the children of the root node.
    //
    // The RepositoryFileTree class provides a tree structure that can be bound in XAML using the properties:
    //     RootNode    - this property returns the RepositoryItemViewModel that should be considered the root for the tree.
    //     FileBrowser - returns a collection of RepositoryItemViewModels that are the visible first level children of the root node

    public class RepositoryFileTree
    {
        private ObservableCollection<RepositoryItemViewModel> _fileBrowser;
        private RepositoryItemViewModel _rootNode;

        /// <summary>
        /// Null until InitializeTree runs.
        /// </summary>
        public ObservableCollection<RepositoryItemViewModel> FileBrowser
        {
            get
            {
                return _fileBrowser;
            }
        }
        public RepositoryItemViewModel RootNode
        {
            get
            {
                return _rootNode;
            }
        }

        public RepositoryFileTree() {
            
        }

		/// The setup of the RepositoryFileBrowser is done in the following steps
		/// 1) build the root node
		/// 2) register a handler that will be invoked when the background load of the children of the root node is complete. The
		///    handler adds the childen to the visible fileBrowser collection
		/// 3) Start the background load of the children of the root node.
		
        public void InitializeTree(ParmsRepositoryFileBrowser input)
        {

            // Throws before any field is assigned, so a failed call leaves an earlier tree
            // untouched.
            if (!ValidateInput(input))
            {
                throw new Exception(SCMUILibraryResources.InvalidInput);
            }

            _rootNode = new RepositoryItemViewModel(input, null);
            _rootNode.Path = "/";
            _rootNode.ItemType = input.sourceItemType;
            _rootNode.ComponentId = input.componentId;
            _fileBrowser = new ObservableCollection<RepositoryItemViewModel>();
            // The handler is attached before population starts, so a load that completes during
            // PopulateChildren is still seen.
            _rootNode.ChildLoaded += AddFirstLevelElements;
            PrepareFirstLevelElements(input);
        }
        

		// After the root node has been loaded in the background, this handler is called
		//to finish setting up the file browser
		private void AddFirstLevelElements(object sender, EventArgs e)
        {
            // Add the elements to the file browser
            _fileBrowser.Clear();
            // Clear also removes the PendingNode placeholder added in PrepareFirstLevelElements.
            foreach (RepositoryItemViewModel model in _rootNode.Children)
            {
                _fileBrowser.Add(model);
            }
            // This handler runs once. Later child loads of the root do not rebuild FileBrowser.
            _rootNode.ChildLoaded -= AddFirstLevelElements;
        }

		// populate the children of the rootnode
        private void PrepareFirstLevelElements(ParmsRepositoryFileBrowser input)
        {

            // Removes the expand placeholder before the real children are requested.
            if (_rootNode.HasDummyChild())
            {
                _rootNode.RemoveDummyChild();
            }
            // Shown in FileBrowser until AddFirstLevelElements replaces the list with the loaded
            // children.
            _fileBrowser.Add(RepositoryItemViewModel.PendingNode); //will remove when we are done
            _rootNode.PopulateChildren();
            // Subscribes on the shared mediator instance. Each InitializeTree call reaches this
            // point; only one subscription per tree is kept.
            RegisterEventListeners();

        }

        // Register code to handle when refreshed lock data comes in.
        // That will need to cause the isloaded field of the components that
        // are in the file browser to change.
        private void RegisterEventListeners()
        {
            UnregisterEventListeners();
            SyncEventsMediator.DefaultInstance.LoadedComponentsEvent += new SyncEventsMediator.LoadedComponentsHandler(OnComponentsLoadedEvent);
        }

        // Called when the tree is discarded, so the shared mediator no longer holds it.
        public void UnregisterEventListeners()
        {
            SyncEventsMediator.DefaultInstance.LoadedComponentsEvent -= new SyncEventsMediator.LoadedComponentsHandler(OnComponentsLoadedEvent);
        }

        // Determine which visible components need to have Isloaded set to true or false
        // and then set the field.
        private void OnComponentsLoadedEvent(object sender, SyncEventsMediator.LoadedComponentsEventArgs args)
        {
            var componentsLoaded = args.LoadedComponents;
            if (componentsLoaded == null)
            {
                return;
            }
            // Duplicate entries collapse into one. Matching relies on LoadedComponent equality and
            // hashing.
            HashSet<LoadedComponent> loadedComponents = new HashSet<LoadedComponent>();
            foreach (LoadedComponent componentLoaded in componentsLoaded)
            {
                if (!loadedComponents.Contains(componentLoaded))
                {
                    loadedComponents.Add(componentLoaded);
                }
            }

            // Only first-level nodes are updated. Components nested deeper keep their IsLoaded
            // value.
            foreach (RepositoryItemViewModel node in _fileBrowser)
            {
                if (node.ItemType == RepositoryItemType.COMPONENT)
                {
                    // Builds a LoadedComponent from the node's repository URL, workspace id and
                    // component id, so the node can be looked up in the set.
                    ComponentTreeItem viewModel = new ComponentTreeItem(node.RepositoryUrl,node.WorkspaceId,node.ComponentId);
                    node.IsLoaded = loadedComponents.Contains(viewModel);
                }
            }
        }


        //------------------------------------------------------
        // Tree Operations
        //------------------------------------------------------

        // FUTURE: not currently used
        public void Load(RepositoryItemViewModel[] resourceArray)
        {
        }

        // FUTURE: not currently used
        public void Open(RepositoryItemViewModel resource)
        {

        }


        /// <summary>
        /// Requires a repository and a non-blank context id. A component id is also required when
        /// the source type is COMPONENT.
        /// </summary>
        private bool ValidateInput(ParmsRepositoryFileBrowser input)
        {
            if (input.repository == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Repository can not be null");
                return false;
            }
            // An id made only of whitespace counts as blank.
            if (input.contextId == null || input.contextId.Trim().Equals(""))
            {
                RTCTrace.Msg(TraceLevel.Warning, "Active Workspace Id or Baseline Id can not be null or blank");
                return false;
            }

            if (input.sourceItemType.Equals(RepositoryItemType.COMPONENT))
            {
                if (input.componentId == null || input.componentId.Trim().Equals(""))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Component Id can not be blank, if selected Item type Component");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Exists only to construct LoadedComponent keys for the lookup in OnComponentsLoadedEvent.
        /// </summary>
        private class ComponentTreeItem : LoadedComponent
        {
            public ComponentTreeItem(string repositoryUrl, string workspaceItemId, string componentItemId)
                : base(repositoryUrl, workspaceItemId, componentItemId)
            {
            }

        }

    }
}
