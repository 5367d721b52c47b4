/*
 * Lets the user pick a single file from a repository workspace, or from one component of it when
 * componentId is given. The constructor loads a FileBrowserListViewPage with the browse parameters
 * and docks it into the dialog. The page's selection-changed event enables the action button only
 * while a FILE node is selected. The Selected* properties and ParentComponentId read SelectedNode
 * directly, so they need a node to be selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.usercontrols.filebrowser;

namespace com.ibm.team.scm.ui.dialogs
{
public partial class RepositoryFileSelectionDialog : RTCDialog
{
    private readonly FileBrowserListViewPage repositoryTreeView;

    public RepositoryFileSelectionDialog(DependencyObject parent, ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor)
    {
        InitializeComponent();

        WPFUtil.ParentToWin32Window(parent, this);

        ButtonPanel.SetActionHandler(this);
        // The action button stays disabled until a file node is selected.
        ButtonPanel.EnableActionButton = false;
        ButtonPanel.EnableCancelButton = true;

        repositoryTreeView = new FileBrowserListViewPage();

        // Browsing starts at the workspace root unless a component id narrows the root to that
        // component.
        RepositoryItemType rootType = RepositoryItemType.WORKSPACE;
        if (componentId != null)
            rootType = RepositoryItemType.COMPONENT;

        ParmsRepositoryFileBrowser fileList = new ParmsRepositoryFileBrowser(repository, workspaceId, componentId, rootType, monitor);
        repositoryTreeView.LoadResult(fileList);
        ViewDockPanel.Children.Add(repositoryTreeView);
        repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
    }

    /// <summary>
    /// An empty selection or any node that is not a FILE disables the action button again.
    /// </summary>
    private void OnSelectionChanged_RepositoryTreeView(object sender, EventArgs e)
    {
        if (repositoryTreeView.SelectedNode != null && repositoryTreeView.SelectedNode.ItemType == RepositoryItemType.FILE)
        {
            ButtonPanel.EnableActionButton = true;
        }
        else
            ButtonPanel.EnableActionButton = false;
    }

    public com.ibm.team.scm.Versionable SelectedResource
    {
        get { return repositoryTreeView.SelectedNode.ResourceHandle; }
    }

    public string SelectedPath
    {
        get { return repositoryTreeView.SelectedNode.Path; }
    }

    public string ParentComponentId
    {
        get { return repositoryTreeView.SelectedNode.ComponentId; }
    }
}
}
