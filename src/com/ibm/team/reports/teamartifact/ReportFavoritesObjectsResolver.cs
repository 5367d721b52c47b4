using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.client.internalimpl;
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using Uri = System.Uri;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.util;
using com.ibm.team.reports.commands;

namespace com.ibm.team.reports.teamartifact
{
    public class ReportFavoritesObjectsResolver : IFavoriteObjectResolver 
    {
        /// <summary>
        /// Returns the icon uri for the given wrapper, or null if no icon resolution is supported by this resolver.
        /// </summary>
        ///
        public Uri GetIconUri(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                // Only this type id is handled; every other favorite gets no icon.
                case "rtcreport":
                    return ReportsImageCollection.GetImageUri(ReportsImageCollection.DEFAULT_REPORT);
            }

            return null;
        }


        /// <summary>
        /// Returns the Wrapper for the given data, or null if no Wrapper can be created.
        /// </summary>
        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "rtcreport":
                    // If the repository is not connected, pa stays null and the report is still
                    // built, but with an empty project area name.
                    ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapperData.RepoURL);
                    ProjectAreaWorkingCopy pa = null;

                    if (repo != null)
                    {
                        pa = ProcessClient.DefaultInstance.GetConnectedProjectArea(repo, wrapperData.OwiningPA);
                    }

                    string uuid = null;
                    string version = null;

                    // If the stored item id cannot be split into a UUID and a version, null is
                    // returned and no wrapper is created.
                    if (WrapperData.GetItemIds(wrapperData.ItemId,out uuid, out version))
                    {
                        ReportWrapper report = new ReportWrapper(wrapperData.RepoURL, wrapperData.Name,
                            wrapperData.OwiningPA, version, uuid);
                        // An empty name marks a project area that could not be resolved, and
                        // ExecuteDblClickAction checks for it.
                        report.PaName = (pa!= null) ? pa.DTO.Name : string.Empty;
                        return report;
                    }
                   
                    break;
            }
            return null;
        }

        /// <summary>
        /// Returns the DragObject for the object represented by the given data, or null if DragDrop is not supported.
        /// </summary>
        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            return null;
        }

        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            ReportWrapper report = GetWrapperObject(wrapperData) as ReportWrapper;
            // Double-click does nothing when the wrapper could not be built or its project area is
            // not connected.
            if (report != null && !string.IsNullOrEmpty(report.PaName))
            ReportsUtil.ShowReportsPage(report);
        }

        public void UpdateTreeItems(List<TreeItem> tList)
        {
            
        }
    }
}
