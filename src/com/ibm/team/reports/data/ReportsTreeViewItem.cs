/*
 * Builds the lazily loaded tree of report folders and reports for a project area. GetRootItem
 * creates a typed, parentless node with its icon. For domain and folder nodes it also adds a
 * placeholder child whose delegate fetches the real children. The domain delegate asks the reports
 * client for the project area's root folders, and the folder delegate fetches the subfolders and
 * reports of the folder held in the parent's Handle. Each fetched folder is built again through
 * GetRootItem, so it gets its own placeholder and the tree can be opened one level at a time.
 */
using com.ibm.team.reports.util;
using com.ibm.team.foundation.ui;
using System;
using System.Collections.Generic;

namespace com.ibm.team.reports.data
{
    /// <summary>
    /// Custom tree view item for the Reports domain.
    /// </summary>
    public class ReportsTreeViewItem : TreeItem
    {
        /// <summary>
        /// <see cref="ReportsTreeItemType"/> of this item
        /// </summary>
        public ReportsTreeItemType Type { get; private set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ReportsTreeViewItem(string name, ReportsTreeItemType type, TreeItem parent) :
            base(name, null, parent, null)
        {
            // Type is assigned before SetSortAttribute is called, so that call receives the item
            // with its final type.
            this.Type = type;
            ReportsUtil.SetSortAttribute(this);
        }
    }

    /// <summary>
    /// Provides data for the tree view
    /// </summary>
    public class ReportsTreeViewDataProvider
    {
        /// <summary>
        /// Set at construction and read only by ProjectAreaUUID; the fetch delegates get their
        /// project area from the parent item through ReportsUtil.GetProjectArea instead.
        /// </summary>
        private readonly process.common.ProjectAreaWorkingCopy projectArea;

        /// <summary>
        /// Starts as null and is set back to null by ClearData; nothing in this class fills it.
        /// </summary>
        public List<TreeItem> ReportsContributions { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectArea">Selected project area</param>
        public ReportsTreeViewDataProvider(process.common.ProjectAreaWorkingCopy projectArea)
        {
            this.projectArea = projectArea;
            this.ReportsContributions = null;
        }

        /// <summary>
        /// Get the project area's item UUID
        /// </summary>
        public string ProjectAreaUUID
        {
            get
            {
                // Gives null when the provider was built without a project area, instead of
                // dereferencing it.
                return projectArea == null ? null : projectArea.DTO.ItemId;
            }
        }

        /// <summary>        
        /// Get root items for tree view
        /// </summary>
        public ReportsTreeViewItem GetRootItem(string name, ReportsTreeItemType type)
        {
            ReportsTreeViewItem rootItem = null;

            // Every branch builds an item with no parent. Only domain and folder items get a
            // placeholder child, so report items are leaves. Any other type returns null, so
            // callers must check the result before using it.
            switch (type)
            {
                case ReportsTreeItemType.REPORTS_DOMAIN:
                    rootItem = new ReportsTreeViewItem(name, type, null);
                    rootItem.Icon = ReportsImageCollection.GetImageUri(ReportsImageCollection.REPORTS_DOMAIN);
                    AddReportsDomainItemChildren(rootItem);
                    break;

                case ReportsTreeItemType.REPORTS_FOLDER:
                    rootItem = new ReportsTreeViewItem(name, type, null);
                    rootItem.Icon = ReportsImageCollection.GetImageUri(ReportsImageCollection.REPORTS_FOLDER);
                    AddReportsFolderItemChildren(rootItem);
                    break;

                case ReportsTreeItemType.REPORT:
                    rootItem = new ReportsTreeViewItem(name, type, null);
                    rootItem.Icon = ReportsImageCollection.GetImageUri(ReportsImageCollection.REPORT);
                    break;
                default:
                    break;                    
            }

            

            return rootItem;
        }

        // call back to add children under reports domain item         
        public void AddReportsDomainItemChildren(TreeItem rootItem)
        {
            // The placeholder is added as the only child and carries GetReportSystemFolders as its
            // children provider, so the root folders are fetched by that delegate and not here.
            UnresolvedChildrenPlaceholderItem unresolvedPlaceHolder = new UnresolvedChildrenPlaceholderItem(rootItem);
            unresolvedPlaceHolder.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.GetReportSystemFolders);
            rootItem.Add(unresolvedPlaceHolder);            
        }

        // call back to add children under reports folder item         
        public void AddReportsFolderItemChildren(TreeItem rootItem)
        {
            // Same placeholder pattern, with GetReportFoldersData. That delegate reads the folder
            // from the item's Handle, which GetRootItem never sets, so callers assign Handle after
            // creating the item, as both fetch methods do.
            UnresolvedChildrenPlaceholderItem unresolvedPlaceHolder = new UnresolvedChildrenPlaceholderItem(rootItem);
            unresolvedPlaceHolder.ChildrenProviders += new PendingChildrenComputer.GetChildrenInBackground(this.GetReportFoldersData);
            rootItem.Add(unresolvedPlaceHolder);
        }

        /// <summary>
        /// Retrieves the root report folders of the parent's project area.
        /// </summary>
        private List<TreeItem> GetReportSystemFolders(TreeItem parent,
            foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Progress is reported against the 100 units begun here: 25 after setup, 25 through
            // the sub-monitor given to GetRootFolders, 25 after that call and 50 at the end.
            monitor = foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, resources.ReportsUIResources.FetchingReportsData, 100);
            process.common.ProjectAreaWorkingCopy projectArea = ReportsUtil.GetProjectArea(parent);
            List<TreeItem> rootItems = new List<TreeItem>();
            monitor.Worked(25);

            // The client is queried with projectArea.Parent. A null result leaves rootItems empty
            // instead of raising an error.
            client.wrappers.ReportsFolderWrapper[] retVal =
                client.ReportsClient.DefaultInstance.GetRootFolders(projectArea.Parent,
                    new foundation.core.operationrunner.SubProgressMonitor(monitor, 25));
            
            monitor.Worked(25);
            
            if (retVal != null)
            {
                ReportsTreeViewItem reportsTreeViewItem = null;
                foreach (client.wrappers.ReportsFolderWrapper folder in retVal)
                {
                    // Each root folder is stamped with the project area's item id, which
                    // GetReportFoldersData later passes back to the client as ProjectAreaUUID.
                    // Each is also marked non-modifiable, so the folder menu offers no Rename or
                    // Delete for it.
                    folder.ProjectAreaUUID = projectArea.DTO.ItemId;
                    folder.Modifiable = false;
                    
                    // GetRootItem gives the folder its icon and its own placeholder. Handle and
                    // Parent are set afterwards because GetRootItem leaves both unset.
                    reportsTreeViewItem = GetRootItem(folder.Name, ReportsTreeItemType.REPORTS_FOLDER);
                    reportsTreeViewItem.Handle = folder;
                    reportsTreeViewItem.Parent = parent;

                    rootItems.Add(reportsTreeViewItem);
                }
            }
            monitor.Worked(50);
            return rootItems;
        }

        private List<TreeItem> GetReportFoldersData(TreeItem parent, foundation.core.operationrunner.IProgressMonitor monitor)
        {
            monitor = foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, resources.ReportsUIResources.FetchingReportsData, 100);
            process.common.ProjectAreaWorkingCopy projectArea = ReportsUtil.GetProjectArea(parent);
            // A parent whose Handle is not a ReportsFolderWrapper skips both fetches and yields an
            // empty list, while the monitor is still advanced.
            client.wrappers.ReportsFolderWrapper rFolderWrapper = parent.Handle as client.wrappers.ReportsFolderWrapper;
            
            List<TreeItem> children = new List<TreeItem>();
            monitor.Worked(25);
            if (rFolderWrapper != null)
            {
                // Subfolders are fetched and added before reports, so folders come first in the
                // returned list. Unlike root folders, these are not stamped with ProjectAreaUUID
                // or Modifiable here, so they keep whatever values the client set.
                client.wrappers.ReportsFolderWrapper[] retVal =
                    client.ReportsClient.DefaultInstance.GetFolders(projectArea.Parent, rFolderWrapper.FolderUUID, rFolderWrapper.ProjectAreaUUID, 
                        new foundation.core.operationrunner.SubProgressMonitor(monitor, 25));

                monitor.Worked(25);
                if (retVal != null)
                {
                    foreach (client.wrappers.ReportsFolderWrapper folder in retVal)
                    {
                        ReportsTreeViewItem sFolderTreeItem = GetRootItem(folder.Name, ReportsTreeItemType.REPORTS_FOLDER); ;
                        sFolderTreeItem.Handle = folder;
                        sFolderTreeItem.Parent = parent;

                        children.Add(sFolderTreeItem);
                    }
                }

                client.wrappers.ReportWrapper[] reports = client.ReportsClient.DefaultInstance.GetReports(projectArea.Parent,
                    rFolderWrapper.FolderUUID, rFolderWrapper.ProjectAreaUUID, 
                        new foundation.core.operationrunner.SubProgressMonitor(monitor, 25));

                monitor.Worked(25);

                if (reports != null)
                {
                    foreach (client.wrappers.ReportWrapper report in reports)
                    {
                        // Each report is given the project area's display name before its tree
                        // item is built.
                        report.PaName = projectArea.DTO.Name;

                        ReportsTreeViewItem reportTreeItem = GetRootItem(report.Name, ReportsTreeItemType.REPORT);
                        reportTreeItem.Handle = report;
                        reportTreeItem.Parent = parent;

                        children.Add(reportTreeItem);
                    }
                }
            }
            monitor.Worked(25);
            return children;
        }  
        
        /// <summary>
        /// Resets only ReportsContributions; tree items that were already built are left as they
        /// are.
        /// </summary>
        public void ClearData()
        {
            this.ReportsContributions = null;
        }
    }
}
