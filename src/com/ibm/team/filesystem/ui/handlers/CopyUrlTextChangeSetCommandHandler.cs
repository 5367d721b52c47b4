/*
 * Copies the web address of one change set to the clipboard for the copy change set URI command.
 * The command is enabled only when a change set was given, and any failure while building or
 * copying the address is shown in an error dialog.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
	using com.ibm.team.foundation.ui;
	using com.ibm.team.foundation.ui.handlers;
	using com.ibm.team.foundation.ui.util;
    using com.ibm.team.scm.common.wrappers;
	using System;
	using com.ibm.team.filesystem.ui.resources;
    using System.Windows.Input;
    using System.Windows;

    public class CopyUrlTextChangeSetCommandHandler : CommandHandler
    {
    	#region instance variables
		private readonly ChangeSetWrapper wrapper;
    	#endregion
    	
		public CopyUrlTextChangeSetCommandHandler(DependencyObject parent, ChangeSetWrapper wrapper) : base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CopyChangeSetUri)
        {
			this.wrapper = wrapper;
		}

    	#region Overridden methods
		public override string ActionTitle {
			get {
				return FilesystemUILibraryResources.CopyUrl_Menu;
			}
		}
	
		protected override string ErrorMessage {
			get {
				return FilesystemUILibraryResources.CopyUrlFailed;
			}
		}

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
			try {
				if(wrapper != null) {
					// A null wrapper makes the command do nothing, though EvaluateCanExecute
					// already keeps it disabled in that case.
					ClipboardUtils.CopyUrlToClipboard(wrapper.GetWebURI());
				}
			} catch(Exception e) {
				// The exception message is shown directly, and the command's own ErrorMessage is
				// not used here.
				MessageDetails message = new MessageDetails(e.Message);
				MessageDialog.Error(CommonMessages.ERROR_TITLE,  message);
			}
		}

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return wrapper != null;
        }

        #endregion
    }
}
