/*
 * Lets the user pick a new parent folder, a new name, or both for one conflicted item, and exposes
 * the choice through NewParentFolderID and NewName. OnMove opens a repository folder picker and
 * OnRename opens a text prompt. Both record the pending choice in newParent, newParentFolderId or
 * newName, and update the bound MoveResourceData's DisplayName and Decorator to preview the
 * destination. Each handler re-checks the other's pending state, so the action button is enabled
 * only while a move or a rename away from the current location is pending.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.conflict;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /**
     * Interaction logic for MoveRenameResourceDialog.xaml
     */
    public partial class MoveRenameResourceDialog : RTCDialog
    {
        /// <summary>
        /// Set when the user picks a parent folder that differs from the conflict's current
        /// parent, and cleared when the current parent is picked again. It is only read by the
        /// rename checks below, to decide whether a move is already pending.
        /// </summary>
        private readonly string sandbox;
        private readonly string repositoryUrl;
        private readonly string workspaceId;
        private readonly MoveResourceData data;
        /// <summary>
        /// Repository path of the parent picked in OnMove, or null while no move is pending;
        /// OnRename reads it to decide whether a move keeps the action enabled.
        /// </summary>
        private string newParent = null;
        /// <summary>
        /// Item id of the picked parent folder, set and cleared together with newParent and exposed
        /// through NewParentFolderID.
        /// </summary>
        private string newParentFolderId = null;
        /// <summary>
        /// Null while no rename is pending; OnRename sets it only when the typed name differs from
        /// the original name.
        /// </summary>
        private string newName = null;
        /// <summary>
        /// Null unless a parent other than the current one was picked.
        /// </summary>
        public string NewParentFolderID
        {
            get
            {
                return newParentFolderId;
            }
        }

        /// <summary>
        /// Null unless a name different from the original was entered.
        /// </summary>
        public string NewName
        {
            get
            {
                return newName;
            }
        }

        public MoveRenameResourceDialog(DependencyObject parent, String sandbox, String repositoryUrl, String workspaceId, ConflictedChangeDTO conflict)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            this.ButtonPanel.SetActionHandler(this);
            // Nothing is pending yet, so the action stays disabled until OnMove or OnRename
            // records a change.
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;

            this.sandbox = sandbox;
            this.repositoryUrl = repositoryUrl;
            this.workspaceId = workspaceId;
            this.data = new MoveResourceData(conflict);
            // A one-element collection so that list-style bindings in the view show the single
            // conflicted item as one row.
            DataContext = new ObservableCollection<MoveResourceData>() { data };
        }

        /// <summary>
        /// View model for that row. DisplayName and Decorator raise PropertyChanged because the
        /// handlers change them after binding; the other properties are set once in the constructor
        /// and raise nothing.
        /// </summary>
        internal class MoveResourceData : INotifyPropertyChanged
        {
			public string Icon { get; set; }
			public static string OverlayIcon { get {return "images\\merconflic_ovr.gif";} }
            public string FullPath { get; set; }
            public string ParentPath { get; set; }
            public string Name { get; set; }
            public ConflictedChangeDTO DTO { get; set; }

            private string displayName;

            public String DisplayName
            {
                get { return displayName; }
                set
                {
                    displayName = value;
                    NotifyPropertyChanged("DisplayName");
                }
            }

            private string decorator;

            public String Decorator
            {
                get { return decorator; }
                set
                {
                    decorator = value;
                    NotifyPropertyChanged("Decorator");
                }
            }

            public MoveResourceData(ConflictedChangeDTO dto)
            {
                DTO = dto;
                if (FilesystemClient.IsFolder(dto))
                {
                    Icon = "images\\folder_obj.gif";
                }
                else
                {
                    Icon = "images\\file_obj.gif";
                }
                // With no path or no segments, FullPath, ParentPath and Name all stay null.
                if (dto.Path != null && dto.Path.Segments != null)
                {
                    FullPath = String.Join("" + Path.AltDirectorySeparatorChar, dto.Path.Segments);
                    // Drops everything from the last '/' onward, so "a/b/c.txt" gives the parent
                    // "a/b". A single segment has no '/', and then the parent is empty.
                    int separatorIndex = FullPath.LastIndexOf(Path.AltDirectorySeparatorChar);
                    ParentPath = separatorIndex < 0 ? String.Empty : FullPath.Remove(separatorIndex);
                    // For segments ["a","b","c.txt"], Name is "c.txt" and FullPath is "a/b/c.txt".
                    Name = dto.Path.Segments[dto.Path.Segments.Length - 1];
                    // Starts as the full path; OnMove replaces it with the picked parent folder.
                    DisplayName = this.FullPath;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void NotifyPropertyChanged(String propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

        }

        /// <summary>
        /// The picker has three outcomes: the current parent (the move is cancelled), another valid
        /// folder (a move is recorded) or an invalid path (earlier choices are kept). If the picker
        /// is cancelled, nothing changes, including any messages on display.
        /// </summary>
        private void OnMove(object sender, RoutedEventArgs e)
        {
            try
            {
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(this.repositoryUrl);
                // The picker is limited to this workspace and to the component that holds the
                // conflicted item.
                RepositoryResourceDialog dialog = new RepositoryResourceDialog(this.Parent, repo, this.workspaceId, this.data.DTO.ComponentItemId, null);
                WPFUtil.ShowModalDialog(dialog);
                if (dialog.DialogResult == true)
                {
                    // Clears the previous message before each branch below posts its own warning
                    // or error.
                    TopStackPanel.ClearError();
                    String selectedParent = dialog.SelectedPath;
                    if (ResilientPath.ValidateRepositoryPath(selectedParent))
                    {
                        // Picking the current parent cancels any pending move. Example: ParentPath
                        // "a/b", newName "d.txt" gives the preview "a/b/d.txt", and the action
                        // stays enabled only because the rename is still pending.
                        if (ResilientPath.Equals(selectedParent, data.ParentPath))
                        {
                            newParent = null;
                            newParentFolderId = null;
                            data.DisplayName = data.FullPath;
                            if (!String.IsNullOrEmpty(newName) && !newName.Equals(data.Name))
                            {
                                data.Decorator = String.Format(FilesystemUILibraryResources.ConflictedResourceMoveDecorator, ResilientPath.CombineRepositoryPath(data.ParentPath, newName));
                                TopStackPanel.OnWarning(FilesystemUILibraryResources.ConflictedResourceMove_Message_1);
                                this.ButtonPanel.EnableActionButton = true;
                            }
                            else
                            {
                                this.ButtonPanel.EnableActionButton = false;
                                TopStackPanel.OnError(FilesystemUILibraryResources.ConflictedResourceMove_Message_2);
                            }
                        }
                        else
                        {
                            // newParent and its id are set here and cleared when the current parent
                            // is picked. An invalid pick keeps whatever earlier choice was accepted.
                            newParent = selectedParent;
                            // The selection is cast to Item to read its id; a selection of another
                            // type throws, and the catch below reports it.
                            newParentFolderId = ((com.ibm.team.repository.Item)dialog.SelectedResource).ItemId;
                            // DisplayName shows the target folder, while the Decorator previews
                            // the full destination.
                            data.DisplayName = selectedParent;
                            // The preview uses the pending name if there is one, otherwise the
                            // original. Example: newParent "x/y" with no rename gives "x/y/c.txt".
                            if (!String.IsNullOrEmpty(newName))
                            {
                                data.Decorator = String.Format(FilesystemUILibraryResources.ConflictedResourceMoveDecorator, ResilientPath.CombineRepositoryPath(newParent, newName));
                            }
                            else
                            {
                                data.Decorator = String.Format(FilesystemUILibraryResources.ConflictedResourceMoveDecorator, ResilientPath.CombineRepositoryPath(newParent, data.Name));
                            }
                            // A different parent alone is a valid change, so the action is enabled
                            // whatever the rename state is.
                            this.ButtonPanel.EnableActionButton = true;
                        }
                    }
                    else
                    {
                        // This decision rests only on newName. A pending rename keeps the action
                        // enabled, and a move accepted earlier is not consulted here.
                        if (!String.IsNullOrEmpty(newName) && !newName.Equals(data.Name))
                        {
                            TopStackPanel.OnWarning(FilesystemUILibraryResources.ConflictedResourceMove_Message_3);
                            this.ButtonPanel.EnableActionButton = true;
                        }
                        else
                        {
                            this.ButtonPanel.EnableActionButton = false;
                            TopStackPanel.OnError(FilesystemUILibraryResources.ConflictedResourceMove_Message_4);
                        }
                    }
                }
            }
            catch (Exception se)
            {
                // Errors from the repository lookup or either dialog are reported under this
                // dialog's title instead of being propagated.
                com.ibm.team.foundation.ui.ExceptionHandler.HandleException(this, this.Title, FilesystemUILibraryResources.ConflictedResourceMove_Message_5, se);
            }
        }

        /// <summary>
        /// The prompt is prefilled with the original name. An empty result, from cancelling or from
        /// clearing the text, is treated as no new name.
        /// </summary>
        private void OnRename(object sender, RoutedEventArgs e)
        {
            try
            {
                InputDialog dialog = new InputDialog(this, FilesystemUILibraryResources.ConflictedResourceMove_RenameTitle,
                    FilesystemUILibraryResources.ConflictedResourceMove_RenameMessage, this.data.Name);
                WPFUtil.ShowModalDialog(dialog);
                if (!String.IsNullOrEmpty(dialog.Result))
                {
                    TopStackPanel.ClearError();
                    String newName = dialog.Result;
                    // string.Equals is an ordinal, case-sensitive comparison, so changing "c.txt"
                    // to "C.txt" counts as a rename.
                    if (newName.Equals(data.Name))
                    {
                        // Entering the original name again cancels the rename; the action stays
                        // enabled only if a move to a different parent is pending.
                        this.newName = null;
                        if (!String.IsNullOrEmpty(newParent) && !ResilientPath.Equals(newParent, data.ParentPath))
                        {
                            this.data.Decorator = String.Format(FilesystemUILibraryResources.ConflictedResourceMoveDecorator, ResilientPath.CombineRepositoryPath(newParent, data.Name));
                            TopStackPanel.OnWarning(FilesystemUILibraryResources.ConflictedResourceMove_Message_6);
                            this.ButtonPanel.EnableActionButton = true;
                        }
                        else
                        {
                            this.ButtonPanel.EnableActionButton = false;
                            TopStackPanel.OnError(FilesystemUILibraryResources.ConflictedResourceMove_Message_7);
                        }
                    }
                    else
                    {
                        this.newName = newName;
                        // Resets the display name to the original path even when a move is
                        // pending; the Decorator carries the destination.
                        this.data.DisplayName = this.data.FullPath;
                        // Uses the pending parent if there is one, else the current parent.
                        // Example: ParentPath "a/b" with newName "d.txt" gives "a/b/d.txt".
                        if (!String.IsNullOrEmpty(newParent))
                        {
                            this.data.Decorator = String.Format(FilesystemUILibraryResources.ConflictedResourceMoveDecorator, ResilientPath.CombineRepositoryPath(newParent, this.newName));
                        }
                        else
                        {
                            this.data.Decorator = String.Format(FilesystemUILibraryResources.ConflictedResourceMoveDecorator, ResilientPath.CombineRepositoryPath(data.ParentPath, this.newName));
                        }
                        this.ButtonPanel.EnableActionButton = true;
                    }
                }
                else
                {
                    // newName is left as it was. Enablement here depends only on whether a move to
                    // a different parent is pending.
                    if (!String.IsNullOrEmpty(newParent) && !ResilientPath.Equals(newParent, data.ParentPath))
                    {
                        TopStackPanel.OnWarning(FilesystemUILibraryResources.ConflictedResourceMove_Message_8);
                        this.ButtonPanel.EnableActionButton = true;
                    }
                    else
                    {
                        this.ButtonPanel.EnableActionButton = false;
                        TopStackPanel.OnError(FilesystemUILibraryResources.ConflictedResourceMove_Message_9);
                    }
                }
            }
            catch (Exception se)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.HandleException(this, this.Title, FilesystemUILibraryResources.ConflictedResourceMove_Message_10, se);
            }
        }
    }
}
