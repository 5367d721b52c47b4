/*
 * Resolves favorites entries whose TypeId is "buildengine": it supplies the build-engine icon and
 * a BuildEngineWrapper built from the entry's repository URL alone, and returns null for any other
 * TypeId. Drag objects, double-click and tree refresh do nothing for these entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.process.ui.favorites;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.wrappers;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;

namespace com.ibm.team.build.teamartifact
{
    public class BuildEngineFavoritesObjectsResolver : IFavoriteObjectResolver
    {
        public Uri GetIconUri(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "buildengine":
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);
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
                case "buildengine":
                    // Only RepoURL is passed, so the entry's name and item id are not used and two
                    // build-engine favorites from one repository produce wrappers from the same
                    // argument.
                    return new BuildEngineWrapper(wrapperData.RepoURL);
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
            // not applicable
        }

        /// <summary>
        /// Build-engine tree items keep whatever state they had; unlike the build-definition
        /// resolver, no repository check or refresh happens here.
        /// </summary>
        public void UpdateTreeItems( List<TreeItem> tList )
        {
            // nothing 
        }
    }
}
