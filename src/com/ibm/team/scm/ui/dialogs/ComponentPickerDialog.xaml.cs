/*
 * Shows the components of a workspace as a tree so the user can pick one, leaving out the
 * component whose id was passed in. The constructor gives a PendingChildrenComputer a root node
 * that holds only a placeholder, and the computer calls PopulateInBackground to fetch that node's
 * children. Node expansion also goes through the computer. Selecting an item stores its component
 * and enables the action button, and Selection exposes the stored component.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
public partial class ComponentPickerDialog : RTCDialog
{
    /// <summary>
    /// Name of the root TreeItem, which carries no component handle.
    /// </summary>
    private const string ROOT_NODE = "Root";

    private PendingChildrenComputer pendingChildrenComputer;
	
    Uri componentImage;
	
	private string repositoryUrl;
	private string workspaceId;
	private string componentId;
    private com.ibm.team.scm.Component selection;
	
	public ComponentPickerDialog(string repositoryUrl, string workspaceId, string componentId)
	{
	    // The icon URI is shared by every component node that PopulateInBackground creates.
	    componentImage = SCMImageCollection.GetImageUri("compont_unld_obj.gif");
		
		InitializeComponent();
		this.repositoryUrl = repositoryUrl;
		this.workspaceId = workspaceId;
		this.componentId = componentId;
		pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
		// PopulateInBackground is the provider the computer calls to produce a node's children.
		pendingChildrenComputer.ChildrenProviders += PopulateInBackground;
		// Every TreeViewItem expansion that bubbles up to the dialog goes to the computer, so
		// children are fetched when a node is expanded.
		this.AddHandler(TreeViewItem.ExpandedEvent,
                                   new RoutedEventHandler(
                                       pendingChildrenComputer.OnNodeExpanded));
	    TreeItem node = new TreeItem(ROOT_NODE, null, null, null);
        // The placeholder stands in for the root's children until they are loaded.
        node.Add(new UnresolvedChildrenPlaceholderItem(node));
        DataContext = node;
		
		// Loads the root's children right away instead of waiting for an expansion.
		pendingChildrenComputer.StartPendingChildrenComputation(node);
        ButtonPanel.SetActionHandler(this);
	}
	
	/// <summary>
	/// Returns one TreeItem per workspace component except the one whose ItemId equals componentId,
	/// each parented to parent. If no repository is found for repositoryUrl or it is not Active,
	/// the list comes back empty. The finally block calls monitor.Done on every exit, including
	/// that early return.
	/// </summary>
	private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
	{
	   List<TreeItem> children = new List<TreeItem>();
	   try
	   {
			TeamRepositoryClient repoClient = TeamRepositoryClient.DefaultInstance;
	        ITeamRepository repository = repoClient.GetTeamRepository(repositoryUrl);
	        if (repository == null || repository.State != TeamRepositoryState.Active)
			{
				return children;
			}
			// All 10 work units are handed to the sub-monitor passed to the fetch.
			monitor.BeginWork(SCMUILibraryResources.FETCHING, 10);
		    com.ibm.team.scm.client.ScmClient client = com.ibm.team.scm.client.ScmClient.DefaultInstance;
		
	        com.ibm.team.scm.Component[] components = client.GetComponentsByWorkspace(repository, workspaceId, new SubProgressMonitor(monitor, 10));
	        foreach (com.ibm.team.scm.Component component in components)
	        {
	            if (component.ItemId != this.componentId)
	            {
	                TreeItem child = new TreeItem(component.Name, componentImage, parent, component);
	                children.Add(child);
	            }
	        }
			return children;
	   }
	   finally
	   {
			monitor.Done();
	   }
	}

    private void TreeView_Selected(object sender, RoutedEventArgs e)
    {
        TreeView tv = sender as TreeView;
        TreeItem ti = tv.SelectedItem as TreeItem;
        // For an item whose Handle is not a Component, such as the root, the stored selection is
        // null.
        selection = ti.Handle as com.ibm.team.scm.Component;
        ButtonPanel.EnableActionButton = true;
    }

    public com.ibm.team.scm.Component Selection
    {
        get { return selection;  }
    }
}
}
