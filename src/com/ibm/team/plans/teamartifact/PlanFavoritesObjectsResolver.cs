/*
 * Turns saved favorites of the four plan kinds back into icons, wrappers and an open action. The
 * favorite's TypeId string chooses the plan kind, and GetIconUri and GetWrapperObject repeat the
 * same four cases. A new kind must therefore be added to both methods and registered under its id
 * in PlansTeamArtifactsContributions. Unknown ids give null, no drag object is offered, and tree
 * items are left unchanged.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.plans.util;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;

namespace com.ibm.team.plans.teamartifact
{
    public class PlanFavoritesObjectsResolver : IFavoriteObjectResolver
    {
        /// <summary>
        /// Each type id maps to one image file name, which becomes a pack URI. For example,
        /// "releaseplan" gives the RELEASE_PLAN image, and any other id falls through to null.
        /// </summary>
        public Uri GetIconUri(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "backlogplan":
                    return PlansImageCollection.GetImageUri(PlansImageCollection.PRODUCT_BACKLOG);
                case "currentplan":
                    return PlansImageCollection.GetImageUri(PlansImageCollection.CURR_ITER_PLAN);
                case "releaseplan":
                    return PlansImageCollection.GetImageUri(PlansImageCollection.RELEASE_PLAN);
                case "defaultplan":
                    return PlansImageCollection.GetImageUri(PlansImageCollection.ITER_PLAN);
            }
            return null;
        }

        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "backlogplan":
                    // OwiningPA is used as spelled. All four cases pass the same favorite data,
                    // and only the PlanType differs.
                    return new PlanWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, PlanType.BACKLOG, wrapperData.OwiningPA);
                case "currentplan":
                    return new PlanWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, PlanType.CURRENT, wrapperData.OwiningPA);
                case "releaseplan":
                    return new PlanWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, PlanType.RELEASE, wrapperData.OwiningPA);
                case "defaultplan":
                    return new PlanWrapper(wrapperData.RepoURL, wrapperData.Name, wrapperData.ItemId, PlanType.ITERATION, wrapperData.OwiningPA);
            }
            return null;
        }

        /// <summary>
        /// Returning null means plan favorites offer nothing to drag.
        /// </summary>
        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            return null;
        }


        /// <summary>
        /// Opens the plan page on double click. An unknown type id makes GetWrapperObject return
        /// null, so nothing happens.
        /// </summary>
        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            PlanWrapper plan;
            if ((plan = GetWrapperObject(wrapperData) as PlanWrapper) != null)
            {
                PlansUtil.ShowPlanPage(plan);
            }
        }

        /// <summary>
        /// Left empty, so the favorites tree items for plans are not changed.
        /// </summary>
        public void UpdateTreeItems(List<TreeItem> tList)
        {

        }

    }
}
