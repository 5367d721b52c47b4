/*
 * Adds favorites behaviour to the team artifacts tree. The constructor registers an
 * add-to-favorites context menu for the Wrapper type and subscribes to the process UI mediator's
 * tree-loaded, context-menu, double-click and drag events, and to the repository login event. Each
 * handler works from the selection of the tree that raised the event. Drag and double-click go
 * through FavoritesObjectResolverRegistry to turn favorites nodes into drag objects or actions.
 * The context menu handler picks root, folder or item contributions from
 * FavoritesMenuContributions. Tree loads and logins refresh favorites nodes through
 * FavoritesDataManager and the resolver registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.favorites.menu;
using com.ibm.team.process.ui.favorites.menucontributions;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.repository.client;

namespace com.ibm.team.process.ui.favorites
{
    public class FavoritesTeamArtifactsContributions
    {
        private object dataLock = new object();

        /// <summary>
        /// Every instance created adds its own set of subscriptions, so each extra instance makes
        /// every handler run once more per event.
        /// </summary>
        public FavoritesTeamArtifactsContributions()
        {
            MenuContributionRegistry menuRegistry = MenuContributionRegistry.INSTANCE;
            menuRegistry.AddContextMenuContribution(typeof(Wrapper), new AddToFavoritesContextMenu());
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsLoaded += new EventHandler<TreeLoadedEventArgs>(TeamArtifacts_Loaded);
            ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += new ContextMenuEventHandler(TeamArtifacts_ContextMenuOpening);
            ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += new MouseButtonEventHandler(FavrotitesNodes_DoubleOrEnterClicked);
            ProcessUIEventMediator.DefaultInstance.OnDragTreeViewItem += new MouseEventHandler(FavoritesNode_OnDragTreeViewItem);
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(RepositoryLoggedIn);
        }

        

        /// <summary>
        /// Events from sources that are not a CustomTreeView are ignored. Any exception is logged
        /// as a warning and swallowed, so a failed drag never reaches the mediator that raised the
        /// event.
        /// </summary>
        private void FavoritesNode_OnDragTreeViewItem(object sender, MouseEventArgs e)
        {
            try
            {
                CustomTreeView selectedTreeView = e.Source as CustomTreeView;
                if (selectedTreeView == null)
                {
                    return;
                }

                List<object> selectedItemList = selectedTreeView.GetSelectedItems();
                CreateDragObjects(selectedTreeView, selectedItemList, e);

            }
            catch(Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :DefaultInstance_OnDragTreeViewItem " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// A single drag object is stored as itself under "RTCDragDataFormat". Several are stored
        /// as an array, and their descriptions are also offered as plain text, one per line. For
        /// example, descriptions "A" and "B" give the text "A" and "B" on separate lines.
        /// </summary>
        private void CreateDragObjects(CustomTreeView selectedTreeView, List<object> selectedItemList, MouseEventArgs e) {

            if (selectedItemList != null)
            {

                DataObject data = new DataObject();
                StringBuilder textSB = new StringBuilder();

                List<RTCDragObject> dragObjects;
                if (GetDragObjects(selectedItemList, out dragObjects))
                {

                    if (dragObjects.Count == 1)
                    {
                        data.SetData("RTCDragDataFormat", dragObjects[0]);
                    }
                    else
                    {
                        data.SetData("RTCDragDataFormat", dragObjects.ToArray());
                        foreach (RTCDragObject dragObject in dragObjects)
                        {
                            textSB.AppendLine(dragObject.Description);
                        }
                    }
                    // The builder is only filled in the multi-object branch, so a single dragged
                    // item carries no Text format.
                    if (!String.IsNullOrEmpty(textSB.ToString()))
                    {
                        data.SetData(System.Windows.DataFormats.Text, textSB.ToString());
                    }

                    // set event as handled to prevent another invocation to theDoDragDrop method in our VP.
                    e.Handled = true;
                    // DoDragDrop blocks until the drop finishes, and it only offers Copy, so
                    // targets cannot move favorites out of the tree.
                    DragDrop.DoDragDrop(selectedTreeView, data, DragDropEffects.Copy);
                }
            }


        }

        /// <summary>
        /// Drags are all-or-nothing. Every selected item must be a FavoritesTreeViewItem of type
        /// FAV_WI whose handle resolves to a non-null drag object. For example, two work items plus
        /// one folder return false when the loop reaches the folder, even though the work items
        /// resolved. A null or empty selection returns false because the list stays at zero. On
        /// false the list may be partly filled, but the caller ignores it.
        /// </summary>
        private bool GetDragObjects(List<object> selectedItemList, out List<RTCDragObject> dragObjects)
        {
            dragObjects = new List<RTCDragObject>();
            if (selectedItemList != null)
            {
                foreach (var item in selectedItemList)
                {
                    if ((item is FavoritesTreeViewItem) && ((FavoritesTreeViewItem)item).Type == TATreeItemType.FAV_WI)
                    {
                        RTCDragObject dragObject;
                        dragObject = FavoritesObjectResolverRegistry.DefaultInstance.GetDragObject(((FavoritesTreeViewItem)item).Handle as WrapperData);
                        if (dragObject == null)
                        {
                            return false;
                        }

                        dragObjects.Add(dragObject);
                    }
                    else
                    {
                        return false;
                    }

                }
            }

            return (dragObjects.Count > 0);

        }

        /// <summary>
        /// Favorites menus appear only when exactly one node is selected. With zero or several
        /// selected, e.Handled stays unchanged.
        /// </summary>
        private void TeamArtifacts_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            var view = (CustomTreeView)e.Source;
            var objects = view.GetSelectedItems();
            if (objects.Count != 1)
                return;
            object item = objects[0];
            if (item is TATreeItem && ((TATreeItem)item).Type == TATreeItemType.FAV_ROOT) {
                FavoritesMenuContributions.AddFavoritesRootMenuItems(e, view);
                e.Handled = true;
                return;
            }
            else if (item is FavoritesTreeViewItem) {
                var ftvitem = item as FavoritesTreeViewItem;
                switch (ftvitem.Type)
                {
                    case TATreeItemType.FAV_FOLDER:
                        FavoritesMenuContributions.AddFavoritesFolderMenuItems(e, view);
                        break;
                    case TATreeItemType.FAV_WI:
                        FavoritesMenuContributions.AddFavoritesItemMenuItems(e, view);
                        break;
                    default:
                        return;
                }

                e.Handled = true;
                return;
            }
            
        }

        /// <summary>
        /// Acts on the tree's SelectedItem, not on the element under the mouse. Nodes whose Handle
        /// is not WrapperData are ignored.
        /// </summary>
        private void FavrotitesNodes_DoubleOrEnterClicked(object sender, MouseButtonEventArgs e)
        {
            TreeView tree = (TreeView)e.Source;
            FavoritesTreeViewItem tvi = tree.SelectedItem as FavoritesTreeViewItem;
            if(tvi == null || !(tvi.Handle is WrapperData))
            {
                return;
            }
            WrapperData wc = tvi.Handle as WrapperData;
            FavoritesObjectResolverRegistry.DefaultInstance.ExecuteDblClickAcction(wc, tree);
        }

        private void TeamArtifacts_Loaded(object sender, TreeLoadedEventArgs e) {
            FavoritesDataManager.Instance.UpdateFavoritesNodeInTAN(true, e.items);
        }
        /// <summary>
        /// The repository is looked up again by its URI through the team repository client before
        /// its tree items are refreshed. Any failure is logged at Error level and swallowed, so a
        /// refresh problem does not surface to the login event's raiser.
        /// </summary>
        private void RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            try
            {
                // find the new RepositoryURI
                String repoUri = e.repository.ConnectionInfo.RepositoryURI;
                // find the new repository object associated with that URI
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri);

                // Update all the tree items for this repo
                FavoritesObjectResolverRegistry.DefaultInstance.UpdateTreeItemsForRepository(repository);
            }
            catch (Exception ex)
            {
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "FavoritesTeamArtifactsContributions:RepositoryLoggedIn " + ex.Message);
            }
        }
    }

  

}
