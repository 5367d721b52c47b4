/*
 * Lets the user pick a folder inside one component of a repository workspace. The browser page is
 * loaded with a COMPONENT root and docked into the dialog. Its selection-changed event enables the
 * action button only while a FOLDER node is selected. SelectedResource and SelectedPath read
 * SelectedNode directly, so they need a node to be selected.
 */
using System;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols.filebrowser;

namespace com.ibm.team.scm.ui.dialogs
{
public partial class RepositoryResourceDialog : RTCDialog
{
    private readonly FileBrowserListViewPage repositoryTreeView;

    public RepositoryResourceDialog(DependencyObject parent, ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor)
    {
        InitializeComponent();

        WPFUtil.ParentToWin32Window(parent, this);

        ButtonPanel.SetActionHandler(this);
        ButtonPanel.EnableActionButton = false;
        ButtonPanel.EnableCancelButton = true;

        repositoryTreeView = new FileBrowserListViewPage();

        // The browse root type is fixed to COMPONENT and uses the given componentId.
        ParmsRepositoryFileBrowser fileList = new ParmsRepositoryFileBrowser(repository, workspaceId, componentId, RepositoryItemType.COMPONENT, monitor);        repositoryTreeView.LoadResult(fileList);
        ViewDockPanel.Children.Add(repositoryTreeView);

        repositoryTreeView.OnSelectionChanged_RepositoryTreeView += OnSelectionChanged_RepositoryTreeView;
    }

    private void OnSelectionChanged_RepositoryTreeView(object sender, EventArgs e)
    {
        // Files or an empty selection disable the action button.
        if (repositoryTreeView.SelectedNode != null && repositoryTreeView.SelectedNode.ItemType == RepositoryItemType.FOLDER)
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

}
}
