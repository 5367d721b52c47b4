/*
 * Handles the TrackStream command for the stream selected in a tree view. The constructor captures
 * the selected item's stream working copy and its repository once, so the handler acts on the
 * selection at construction time. The overrides supply the base CommandHandler with a title, a
 * failure message naming the stream, and the work itself, which hands the stream's repository and
 * item id to TrackStreamWorksapceUtil.StartTracking.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    public class TrackStreamCommandHandler : CommandHandler
    {
        private TreeView parent;
        private StreamWorkingCopy stream;
        private ITeamRepository repository;
        private bool isCancellable = true;

        public TrackStreamCommandHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.TrackStream)
        {
            this.parent = parentUI;

            // SelectedItem is cast straight to TreeItem; when its handle is not a
            // StreamWorkingCopy, stream and repository stay null.
            TreeItem item = (TreeItem)parent.SelectedItem;
            Object o = item.Handle;
            if (o is StreamWorkingCopy)
            {
                this.stream = o as StreamWorkingCopy;
                this.repository = stream.Repository;
            }
        }

        #region CommandHandler implementation

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.TRACK_STREAM_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                // The message is formatted with the stream's display name taken from its DTO.
                return string.Format(SCMUILibraryResources.TRACK_STREAM_FAILED_MESSAGE, stream.DTO.Name);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The sender is passed both as is and cast to DependencyObject; the cast yields null
            // when the sender is not one.
            TrackStreamWorksapceUtil.StartTracking(sender, sender as DependencyObject, stream.Repository, stream.DTO.ItemId, true);
        }
        #endregion

    }
}
