/*
 * Offers an Unlock menu item for file items under the same rules as the Lock item. The selection
 * must be non-empty and made only of file items, each with a workspace ID and a local, remote or
 * ghost view hint, and it must not mix local and remote items. A selection with local items binds
 * the local unlock handler with the collected items, otherwise the repository handler is used and
 * receives only the parent view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.scm.ui.filemenu.handlers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class UnlockResourcesMenuContribution : MenuContribution
    {
    
        public UnlockResourcesMenuContribution() 
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
	    if ((selection.SelectedElements == null) || (selection.Count == 0))
	    {
	        return;
	    }

	    if (!selection.AreAllOfType(typeof(FileItemWrapper)))
	    {
	        return;
	    }

	    // A single item without a workspace ID removes the menu item for the whole selection.
	    foreach (FileItemWrapper fileItem in selection.SelectedElements)
	    {
	        if (string.IsNullOrEmpty(fileItem.WorkspaceId))
	        {
		    return;
	        }
	    }

	    bool hasLocalFileItem = false;
            bool hasRepoFileItem = false;
            bool hasGhostFileItem = false;
            List<FileItemWrapper> localFileWrappers = new List<FileItemWrapper>(selection.Count);
	    foreach (FileItemWrapper fileItem in selection.SelectedElements)
	    {
	        if (fileItem.ViewHint == WrapperViewContext.LOCAL)
		{
		    hasLocalFileItem = true;
		}
		else if (fileItem.ViewHint == WrapperViewContext.REMOTE)
		{
		    hasRepoFileItem = true;
		}
		else if (fileItem.ViewHint == WrapperViewContext.GHOST)
		{
		    hasGhostFileItem = true;
		}
		else
		{
		    // Any other view hint adds nothing.
		    return;
		}

		// lock creates a snapshot, and we cannot handle mix local and remote files
		if (hasLocalFileItem && hasRepoFileItem)
		{
		    return;
		}

		// Each accepted item is kept, whatever its hint.
		localFileWrappers.Add(fileItem);
	    }

	    ContributedMenuItem item = new ContributedMenuItem();
	    item.Header = FilesystemUILibraryResources.UnlockResources_Menu;
	    item.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_UNLOCK_RESOURCE);
	    item.MenuGroup = MenuGroup.SECTION5;
	    item.Relevance = 8;
	    // A selection of local plus ghost items lands here, so its ghost items go to
	    // UnlockResourcesHandler as well.
	    if (hasLocalFileItem)
	    {
	        UnlockResourcesHandler handler = new UnlockResourcesHandler(selection.ParentView, localFileWrappers);
	        item.Command = handler.Command;
		item.CommandBindings.Add(handler.Binding);
	    }
	    else if (hasRepoFileItem || hasGhostFileItem)
	    {
		UnlockRepositoryFileHandler handler = new UnlockRepositoryFileHandler(selection.ParentView);
		item.Command = handler.Command;
		item.CommandBindings.Add(handler.Binding);
	    }
	    result.Add(item);
	}
    }
}
