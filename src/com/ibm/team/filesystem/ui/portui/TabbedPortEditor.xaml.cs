/*
 * Hosts the current-port and pending-ports tabs for one port editor input. It closes itself when
 * its workspace stops being tracked, when a sandbox disconnects, or when the port cache shows no
 * ports remain. The constructor builds both tab pages and subscribes to three mediator events.
 * SetInput must run before cache updates have any effect, because the cache handler ignores them
 * while dataProvider is null. Every closing path goes through DestroyThisEditor, which
 * unsubscribes all events and asks the tool window manager to close the editor for its input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.preferences;

namespace com.ibm.team.filesystem.ui.portui
{
	/// <summary>
	/// Interaction logic for TabbedPortEditor.xaml
	/// </summary>
	public partial class TabbedPortEditor : UserControl
	{
        /// <summary>
        /// This is blocked on the accepting of ports
        /// to prevent this editor from closing when
        /// an some "active operation" is occurring inside
        /// the editor. (i.e. accepting a port)
        /// </summary>
        private object lockinstance = new object();

		/// <summary>
		/// Assigned only in SetInput, so it is null until the first call.
		/// </summary>
		public PortEditorInput Input { get; private set; }

        public AbstractPendingChangesControl pcControl { get; set; }

        public delegate void InputChanged(Object sender, PortCaptionEventArgs args);
		/// <summary>
		/// Public delegate field invoked directly with the new caption; null means no listener.
		/// </summary>
		public InputChanged UpdateCaption;

		/// <summary>
		/// Recreated whenever the input changes and shared by both tab pages. It also holds the
		/// operation context that the cache handler reads and resets.
		/// </summary>
		private PortEditorDataProvider dataProvider;

        private CurrentPortTab CurrentPortPage { get; set; }
        private PendingPortsTab PendingPortPage { get; set; }

        private delegate void ShowMessage();

        /// <summary>
        /// This is used to control the prompt 
        /// asking a user if we should commence accepting a 
        /// port because there is something pending.
        /// </summary>
        bool isEditorClosing;

		/// <summary>
		/// The mediator subscriptions made here last until UnsubscribeEvents runs.
		/// </summary>
		public TabbedPortEditor()
		{
            InitializeComponent();
			// Pages to use in the TabbedControl.
            CurrentPortPage = new CurrentPortTab();
            PendingPortPage = new PendingPortsTab();
            // Attach pages to Content
            CurrentPortTab.Content = CurrentPortPage;
            PendingPortTab.Content = PendingPortPage;

            // Subscribe for sandbox disconnect/unload events
            FilesystemEventMediator.DefaultInstance.DoNotTrackWorkspace += OnDoNotTrackWorkspace;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected += OnSandboxDisconnect;
            PortsCacheEventsMediator.DefaultInstance.PortDataCacheUpdatedEvent +=
                PortCacheUpdatedEventHandler;
		}

        private void OnDoNotTrackWorkspace(object sender, SandboxWorkspaceActivityEventArgs e)
		{
			// Closes only when the sandbox path, repository URL and workspace id all match the
			// current input. A null input or any other workspace leaves the editor open.
			if (e.trackedWorkspace != null) {
				string repoURI = e.trackedWorkspace.RepositoryURI;
				string workspaceID = e.trackedWorkspace.WorkspaceId;
				string sandboxPath = e.trackedWorkspace.Sandbox;
				if (Input != null && Input.CopyFileArea.Equals(sandboxPath) && Input.RepositoryUrl.Equals(repoURI) && Input.WorkspaceId.Equals(workspaceID))
				{         
			        DestroyThisEditor();
				}
			}
		}

        /// <summary>
        /// Any sandbox disconnect closes the editor, whichever sandbox it concerns.
        /// </summary>
        private void OnSandboxDisconnect(object sender, SandboxEventArgs args)
        {
            DestroyThisEditor();
        }

        public void SetInput(PortEditorInput input, AbstractPendingChangesControl pcControl)
		{
            bool isInputChanged = false;

            // An equal input keeps the existing provider. A different input replaces Input,
            // pcControl and the provider, and points the input back at this editor.
            if (Input == null || !Input.Equals(input))
            {
                Input = input;
                input.PortEditor = this;
                this.pcControl = pcControl;
                dataProvider = new PortEditorDataProvider(Input);
                isInputChanged = true;
            }
            
            // Runs on every call, so calling again with the same input still updates the
            // provider's control and re-initializes both tabs.
            dataProvider.PcControl = pcControl;
            CurrentPortPage.Initialize(dataProvider);
            PendingPortPage.Initialize(dataProvider);

            if (isInputChanged)
            {
                // The caption is raised only when the input actually changed.
                RaiseInputChangedEvent();
            }
		}

        private void RaiseInputChangedEvent()
        {
            if (UpdateCaption != null)
            {
                // Called only after Input is assigned, so the formatted caption with the component
                // name is the one produced.
                string caption = (Input != null) ?
                    string.Format(FilesystemUILibraryResources.PortEditorCaption, Input.ComponentName) :
                    FilesystemUILibraryResources.PortEditorDefaultCaption;

                UpdateCaption(this, new PortCaptionEventArgs(caption));
            }
        }

       private void PortCacheUpdatedEventHandler(object o, EventArgs e)
        {
            // Cache updates that arrive before SetInput are ignored.
            if (dataProvider == null)
            {
                return;
            }
            
            // The tabs are refreshed first, whether or not the editor then closes.
            CurrentPortPage.PortCacheUpdated(o, e);
            PendingPortPage.PortCacheUpdated(o, e);

            // Both queries run outside the lock and are keyed on the input's repository URL,
            // workspace id and component id.
            bool hasCurrentPort = PortsUtil.HasCurrentPort(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId);
            bool hasPendingPorts = PortsUtil.HasPendingPorts(Input.RepositoryUrl, Input.WorkspaceId, Input.ComponentId);

            // The lock lets only one concurrent cache update start closing the editor. Setting
            // isEditorClosing inside it stops later updates from warning again.
            lock (lockinstance)
            {
                // Check to see if the Editor should close
                if (!hasCurrentPort && !hasPendingPorts && !isEditorClosing)
                {
                    // Example: the cache shows neither a current port nor pending ports, so the
                    // editor warns if the preference allows, closes, and returns without resetting
                    // the context.
                    isEditorClosing = true;
                    if (ShouldWarnForClosingEditor())
                    {
                        ShowWarningToCloseEditor();
                    }
                    DestroyThisEditor();
                    return;
                } 
            
                // For the Accept Case, this will prompt for
                // Initiating an accept ONLY when a port is pending AND nothing
                // else is going on inside the editor.
                if (!hasCurrentPort && hasPendingPorts &&
                    dataProvider.OperationContext == PortOperationContext.None)
                {
                    // Prompts only when ports are pending, none is current, and no operation is in
                    // progress. Because the context is reset on every update that reaches this
                    // point, an operation's marker suppresses the prompt for just the next update.
                    ShowContinueAcceptDialog();
                }
            
                // Reset the operation context
                dataProvider.OperationContext = PortOperationContext.None;
            }
        }

        public void ShowPendingPortsPage()
        {
            PendingPortTab.IsSelected = true;
        }

        public void ShowCurrentPortPage()
        {
            CurrentPortTab.IsSelected = true;
        }

        /// <summary>
        /// Detaches from all three mediator events and from the tab pages' own registrations.
        /// </summary>
        public void UnsubscribeEvents()
        {
            FilesystemEventMediator.DefaultInstance.DoNotTrackWorkspace -= OnDoNotTrackWorkspace;
            FilesystemEventMediator.DefaultInstance.SandboxDisconnected -= OnSandboxDisconnect;
            PortsCacheEventsMediator.DefaultInstance.PortDataCacheUpdatedEvent -=
                PortCacheUpdatedEventHandler;

            CurrentPortPage.UnregisterEvents();
            PendingPortPage.UnregisterEvents();
        }

        private void DestroyThisEditor()
        {
            UnsubscribeEvents();
            // The manager looks up the editor to close by the current Input.
            PortEditorToolWindowManager.Instance.CloseEditor(Input);
        }

        private bool ShouldWarnForClosingEditor()
        {
            // Warns unless the user has chosen to hide this warning.
            return !ScmPreferences.Instance.HideWarningForPortEditorClosingAutomatically;
        }

        /// <summary>
        /// This method shows a dialog that asks the user
        /// if they would like to merge in a pending port.
        /// </summary>
        private void ShowContinueAcceptDialog()
        {
            // BeginInvoke queues the dialog asynchronously, so the cache handler returns and
            // releases its lock before the user answers. A Yes answer starts the accept on the
            // pending-ports tab.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, (ShowMessage) delegate()
            {
                BasicMessageDialog dialog = new BasicMessageDialog(Parent,
                                                                   FilesystemUILibraryResources.AcceptPendingPortDialogTitle,
                                                                   FilesystemUILibraryResources.
                                                                       AcceptPendingPortConfirmationMessage,
                                                                   System.Drawing.SystemIcons.Question,
                                                                   BasicMessageDialog.Yes_No, MessageBoxResult.Yes,
                                                                   MessageBoxResult.Cancel);

                WPFUtil.ShowModalDialog(dialog);

                if (dialog.Result == MessageBoxResult.Yes)
                {
                    PendingPortPage.InitiateAccept();
                }
            });
        }

        private void ShowWarningToCloseEditor()
        {
            // Invoke is synchronous: the caller waits, still holding the lock, until the dialog is
            // dismissed, and only then destroys the editor.
            Dispatcher.Invoke(DispatcherPriority.Send, (ShowMessage)delegate()
            {
                string alertMessage = string.Format(FilesystemUILibraryResources.PortEditor_NoChangesToMergePrompt, 
                    Input.WorkspaceName, Input.ComponentName);
                BasicMessageDialog dialog = new BasicMessageDialog(Parent,
                   FilesystemUILibraryResources.ClosingEditor,
                                                                   alertMessage,
                                                                   System.Drawing.SystemIcons.Information,
                                                                   BasicMessageDialog.OK, MessageBoxResult.OK,
                                                                   MessageBoxResult.OK);
                // The returned result is not used; only the remembered decision under this key
                // matters.
                ShowDialogWithRememberDecision(dialog, "port_editor_will_close_warning");
            });
        }

        /// <summary>
        /// Embeds a "do not ask again" checkbox tied to prefKey in the port action preference
        /// store, shows the dialog modally, and returns the dialog's result.
        /// </summary>
        protected MessageBoxResult ShowDialogWithRememberDecision(BasicMessageDialog dialog, string prefKey)
        {
            DoNotAskAgainCheckbox checkbox = new DoNotAskAgainCheckbox(ScmPreferences.Instance.GetPortActionPrefsStoreName,
                                                                       FilesystemUILibraryResources.RememberMyDecisionText,
                                                                       ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName,
                                                                       prefKey, string.Empty);
            dialog.SetDialogContent(checkbox.CreateDialogContent());
            WPFUtil.ShowModalDialog(dialog);

            return dialog.Result;
        }
	}

    /// <summary>
    /// Carries the caption text to UpdateCaption listeners and cannot be changed after
    /// construction.
    /// </summary>
    public class PortCaptionEventArgs
    {
        public string Caption { get; private set; }

        public PortCaptionEventArgs(string caption)
        {
            Caption = caption;
        }
    }
}
