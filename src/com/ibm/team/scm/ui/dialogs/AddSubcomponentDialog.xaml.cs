using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
public partial class AddSubcomponentDialog : RTCDialog
{
	/// <summary>
	/// Stays null until the user confirms with at least one selected item, and is reset to null on
	/// cancel, so null means nothing to add.
	/// </summary>
	public List<ComponentWorkingCopy> SelectedComponents { get; private set; }
	
	private readonly List<ScmTreeItem> componentDisplayItemList = new List<ScmTreeItem>();
	private readonly List<ComponentWorkingCopy> allComponents;
	private readonly List<String> ancestorComponents;
	private readonly List<String> subcomponents;
	
	private readonly MessageAssist messageAssist = new MessageAssist();
	
	/// <summary>
    /// Shows the dialog to add subcomponents
    /// </summary>
	public AddSubcomponentDialog(ComponentWorkingCopy component,
								 List<ComponentWorkingCopy> allComponents,
	                             List<String> ancestorComponents, List<String> subcomponents)
	{
		// These hold item ids; they are only read through Contains against the selected
		// components' ItemId values. Either list may be null or empty, which means no cycles or
		// duplicates are reported.
		this.ancestorComponents = ancestorComponents;
		this.subcomponents = subcomponents;
		
		InitializeComponent();

        ButtonPanel.SetActionHandler(this);

        //Sets the parent to be a child window
        WPFUtil.ParentToWin32Window(this);
        
        this.allComponents = allComponents;
        
        tblock_detail.Text = string.Format(SCMUILibraryResources.AddSubcomponent_SelectComponentsMessage, component.Name);

        messageGrid.DataContext = messageAssist;
        // The action button starts disabled and is turned on only by a valid, cycle-free selection
        // in OnSelectionChange.
        EnableButtons(false);
	}
	
	/// <summary>
	/// Must be called before the dialog is shown, because the list is bound only here. Calling it
	/// twice appends a second copy of every item to the display list.
	/// </summary>
	public void Initialize()
	{
		CreateDisplayItems();
		componentList.DataContext = componentDisplayItemList;
	}
	
	private void OnSelectionChange(object sender, SelectionChangedEventArgs e)
	{
		IList selectedComponents = componentList.SelectedItems;
		// On an invalid or empty selection the button state and message from the previous
		// selection are left as they are.
		if (!ValidateSelection(selectedComponents))
		{
			//Just return if we don't have a valid selection
			//Button state is updated when a valid selection is made
			return;
		}
		String message;
		
		//Check if there is an ancestor component
		if (WillOperationCreateCycle(selectedComponents, out message))
		{
			DisplayMessageToAssist(MessageAssist.ErrorIcon, message);
			EnableButtons(false);
		}
		else if (SelectionAlreadyASubcomponent(selectedComponents, out message))
		{
			DisplayMessageToAssist(MessageAssist.WarningIcon, message);
			EnableButtons(true);
		}
		else
		{
			//clear out the message assist area
			DisplayMessageToAssist(null, null);
			EnableButtons(true);
		}
		e.Handled = true;
	}
	
	/// <summary>
    /// Validates the selection
    /// </summary>
    /// <param name="selectedItems"> Selected Items </param>
    /// <returns> True if the items are valid, false if not </returns>
	private bool ValidateSelection(IList selectedItems)
	{
		//If there are no items, just return;
		if (selectedItems == null || selectedItems.Count <= 0)
			return false;
		
		// Every selected entry must be a tree item that wraps a ComponentWorkingCopy. The casts in
		// the cycle and duplicate checks rely on this, because a foreach over ScmTreeItem would
		// throw on any other type.
		foreach(Object item in selectedItems)
        {
            //Check if the column was clicked with no row selected
			if (!(item is ScmTreeItem))
			{
				return false;
			}
			else
			{
				//Check if the handle associated is a component or not
				ScmTreeItem scmItem = item as ScmTreeItem;
				if (!(scmItem.Handle is ComponentWorkingCopy))
				{
					return false;
				}
			}
        }
		return true;
	}
	
	/// <summary>
    /// Method will determine if adding the selected subcomponents to the
    /// 
    /// Would cause a cycle in the system
    /// 
    /// i.e. one of the selected subcomponenets is a an ancestor of the parent already
    /// </summary>
	private bool WillOperationCreateCycle(IList selectedComponents, out String message)
	{
		//Initialize the message to be empty
		message = string.Empty;
		ComponentWorkingCopy ancestorWC = null;
		int ancestorsFound = 0;
		if (ancestorComponents != null && ancestorComponents.Count > 0)
		{
			foreach (ScmTreeItem treeItem in selectedComponents)
			{
				ComponentWorkingCopy selectedComponent = treeItem.Handle as ComponentWorkingCopy;
				if (ancestorComponents.Contains(selectedComponent.ItemId))
				{
					ancestorWC = selectedComponent;
					ancestorsFound++;
				}
			}
		}
		
		// With one ancestor the message names it, and with two or more it gives only the count.
		// For example, selecting three ancestors formats the multiple-ancestor message with 3.
		switch (ancestorsFound)
		{
			case 0:
				return false;
			case 1:
				if (ancestorWC != null)
				{
					message = String.Format(SCMUILibraryResources.SubcomponentWillCreateCycle_Single,
											ancestorWC.Name);
				}
				else
				{
					message = SCMUILibraryResources.SubcomponentWillCreateCycle_Unknown;
				}
				return true;
			default:
				//Message for multiple ancestors
				message = String.Format(SCMUILibraryResources.SubcomponentWillCreateCycle_Multiple,
											ancestorsFound);
				return true;
		}
	}
	
	/// <summary>
    /// Method will determine if any of the selected components to be added
    /// are already part of the subcomponent set
    /// </summary>
	private bool SelectionAlreadyASubcomponent(IList selectedComponents, out String message)
	{
		//Initialize the message to be empty
		message = string.Empty;
		ComponentWorkingCopy alreadyAdded = null;
		int duplicateCount = 0;
		if (subcomponents != null && subcomponents.Count > 0)
		{
			foreach (ScmTreeItem treeItem in selectedComponents)
			{
				ComponentWorkingCopy selectedComponent = treeItem.Handle as ComponentWorkingCopy;
				if (subcomponents.Contains(selectedComponent.ItemId))
				{
					alreadyAdded = selectedComponent;
					duplicateCount++;
				}
			}
		}
		
		// Counting works the same way as the cycle check: one duplicate is named, and several are
		// reported by count.
		switch (duplicateCount)
		{
			case 0:
				return false;
			case 1:
				if (alreadyAdded != null)
				{
					message = String.Format(SCMUILibraryResources.AlreadySubcomponentMessage_Single,
											alreadyAdded.Name);
				}
				else
				{
					message = SCMUILibraryResources.AlreadySubcomponentMessage_Unknown;
				}
				return true;
			default:
				message = String.Format(SCMUILibraryResources.AlreadySubcomponentMessage_Multiple,
											duplicateCount);
				return true;
		}
	}
	
    /// <summary>
    /// Method takes the allComponents and creates ScmTreeItems that represent each
    /// ComponentWorkingCopy object.  Takes the returned objects and saves them
    /// in the class local variable
    /// </summary>
	private void CreateDisplayItems()
	{
		//Before creating the display items, sort
		SyncCache instance = SyncCache.Instance;
		// This sorts the caller's list in place by Name, so the caller sees the reordered list as
		// well. The comparison assumes every Name is non-null.
		allComponents.Sort(delegate(ComponentWorkingCopy comp1, ComponentWorkingCopy comp2) { return comp1.Name.CompareTo(comp2.Name); });
		
		//Create display items
		foreach (ComponentWorkingCopy component in allComponents)
		{
			ScmTreeItem displayItem = new ScmTreeItem(component.DisplayName,
			                                          ScmTreeItemType.COMPONENT,
			                                          null,
			                                          component);
			// Only components already loaded locally get the component icon; the others keep the
			// tree item's default icon.
			if (instance.IsLoadedComponent(component.Repository.ConnectionInfo.RepositoryURI, component.Parent.ItemId, component.ItemId))
			{
				displayItem.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
			}
			componentDisplayItemList.Add(displayItem);
		}
	}
	
    /// <summary>
    /// Method returns whether a collection contains an item with a matching item id
    /// </summary>
    
    private bool Contains(IEnumerable<ComponentWorkingCopy> list, ComponentWorkingCopy toSearch)
    {
    	foreach (ComponentWorkingCopy compWC in list)
		{
			if (compWC.ItemId.Equals(toSearch.ItemId))
			{
				return true;
			}
		}
		return false;
    }
	
	private void DisplayMessageToAssist(Uri icon, String message)
	{
		messageAssist.Icon = icon;
		messageAssist.Message = message;
	}
	
	public override void PerformAction()
	{
		IList selectedItems = componentList.SelectedItems;
		// With nothing selected, SelectedComponents keeps its earlier value and the dialog still
		// completes.
		if (selectedItems != null && selectedItems.Count > 0)
		{
			//Create the list of components to be returned
			SelectedComponents = new List<ComponentWorkingCopy>(selectedItems.Count);
			foreach (Object item in selectedItems)
			{
				if (item is ScmTreeItem)
				{
					ScmTreeItem treeItem = item as ScmTreeItem;
					SelectedComponents.Add(treeItem.Handle as ComponentWorkingCopy);
				}
			}
		}
		base.PerformAction();
	}
	
	public override void CancelAction()
	{
		// Null tells the caller that nothing should be added.
		SelectedComponents = null;
		base.CancelAction();
	}
	
	private void EnableButtons(bool enable)
	{
		ButtonPanel.EnableActionButton = enable;
	}

    #region MessageAssist Utility Class

    /// <summary>
    /// This is the binding source for the message row. Setting a property raises PropertyChanged,
    /// so the icon and text update without rebinding.
    /// </summary>
    private class MessageAssist : System.ComponentModel.INotifyPropertyChanged
    {
        public static Uri ErrorIcon = ImagePool.GetImageUri("error.gif");
        public static Uri WarningIcon = ImagePool.GetImageUri("warning.gif");
        private Uri icon;
        private string message;

        public Uri Icon
        {
            get
            {
                return icon;
            }
            set
            {
                this.icon = value;
                this.OnPropertyChanged("Icon");
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                this.message = value;
                this.OnPropertyChanged("Message");
            }
        }

        #region INotifyPropertyChanged Members

        protected event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is protected and exposed only through the interface, so only WPF binding
        /// (through INotifyPropertyChanged) can subscribe.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { this.PropertyChanged += value; }
            remove  { this.PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is read twice here, so it assumes no one unsubscribes between the check
            // and the call.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    #endregion
}
}
