/*
 * Resolves favorites entries whose TypeId is "builddefintion" into build-definition objects: the
 * build-definition icon, a BuildDefinitionWrapper made from the entry's repository URL, name, item
 * id and OwiningPA, a double-click that shows build results, and a refresh of favorite tree items.
 * Any other TypeId makes the icon and wrapper methods return null. ExecuteDblClickAction and
 * UpdateTreeItems both go through GetWrapperObject and act only when it yields a
 * BuildDefinitionWrapper. No drag object is offered.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.process.ui.favorites;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;
using com.ibm.team.build.commands;

namespace com.ibm.team.build.teamartifact
{
    public class BuildDefintionFavoritesObjectsResolver : IFavoriteObjectResolver
    {
        public Uri GetIconUri(WrapperData wrapperData)
        {
            // A string switch compares by exact, case-sensitive equality, so a TypeId that differs
            // only in case falls to default and gets no icon.
            switch (wrapperData.TypeId)
            {
                case "builddefintion":
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_DEFINITION_ICON);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the wrapper object
        /// </summary>
        /// <param name="wrapperData">Wrapper object</param>
        /// <returns>Wrapper</returns>
        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "builddefintion":
                    return new BuildDefinitionWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, wrapperData.OwiningPA);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the dragobject
        /// </summary>
        /// <param name="wrapperData">Wrapper object</param>
        /// <returns>RTCDragObject</returns>
        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            // not applicable
            return null;
        }

        /// <summary>
        /// Handles double click for the wrapper
        /// </summary>
        /// <param name="wrapperData">Wrapper object</param>
        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            // The "as" cast gives null for entries of another type, because GetWrapperObject
            // returned null for them.
            BuildDefinitionWrapper bdWrapper = GetWrapperObject(wrapperData) as BuildDefinitionWrapper;
            
            if (bdWrapper != null)
            {
                BuildUtil.ShowBuildResults(bdWrapper);
            }
        }

        public void UpdateTreeItems(List<TreeItem> tList)
        {
            if (tList != null)
            {
                foreach (TreeItem treeItem in tList)
                {
                    // Each tree item's Handle is read back as its stored WrapperData and turned
                    // into a wrapper again; items of other types are skipped.
                    BuildDefinitionWrapper wrapper = GetWrapperObject(treeItem.Handle as WrapperData) as BuildDefinitionWrapper;
                    
                    if (wrapper != null)
                    {
                        ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        // Only items in a known, connected repository are refreshed; items in a
                        // disconnected or unknown repository are left unchanged, with no error.
                        if (repo != null && repo.State == TeamRepositoryState.Connected)
                        {
                            BuildUICommandHandlers.RefreshBuildDefinition(wrapper, (System.Windows.Threading.Dispatcher)null, treeItem);
                        }
                    }
                }
            }
        }
    }
}
