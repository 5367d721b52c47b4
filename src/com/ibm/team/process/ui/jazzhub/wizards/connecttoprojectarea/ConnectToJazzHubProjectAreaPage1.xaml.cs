/*
 * First page of the Jazz Hub project-area wizard. It hosts a connection sub-page and turns that
 * sub-page's set, unset, error and warning events into messages in the top panel and the state of
 * the Next button. On Next it creates a repository connection, logs in, fetches project areas and
 * moves to the next page. The constructor pre-fills the sub-page from connection info already held
 * in the shared wizard data. Login errors from the shared mediator are handled on the page's
 * Dispatcher, and Cancel resets the password through the controller before the base cleanup runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.authentication;

using com.ibm.team.process.ui.wizards.connecttoprojectarea;
using com.ibm.team.repository.client.internalimpl.jazzhub;




namespace com.ibm.team.process.ui.jazzhub.wizards.connecttoprojectarea
{
    /// <summary>
    /// This page creates a new Jazz Hub repository connection and logs in to it.
    /// </summary>
    public partial class ConnectToJazzHubProjectAreaPage1 : RTCPage{
        /// <summary>
        /// Jazz Hub-specific wizard data, set in the constructor; GoNext and the login-error
        /// handler read and write the connection info and the selected connection through it.
        /// </summary>
        ConnectToJazzHubProjectAreaWizardData data;
        JazzHubEventsMediator mediator = JazzHubEventsMediator.DefaultInstance;

        /// <summary>
        /// Constructor taking controller for connecting to Jazz Hub repository.
        /// Validate user inputs every time connection creation is required.
        /// </summary>
        /// <param name="controller">Controller for the New JazzHub project area wizard</param>
        public ConnectToJazzHubProjectAreaPage1(ConnectToJazzHubProjectAreaWizardController controller)
            : base(controller)
        {

            this.InitializeComponent();

            // Back and Finish stay disabled on this page; only Next is switched on and off, by the
            // event handlers below and by GoNext.
            ButtonPanel.SetNavigationHandler(this);
            ButtonPanel.EnableBackButton = false;
            ButtonPanel.EnableFinishButton = false;
            this.DataContext = Controller.WizardData;

            AddContentToHelpPanel();

            // These subscriptions come before the pre-fill and validation calls below, so any
            // events those calls raise already reach the handlers.
            ConnectionPage.JazzHubConnectionPageErrorEvent += new EventHandler<JazzHubConnectionPageEventArgs>(JazzHubConnectionPageError);
            ConnectionPage.JazzHubConnectionPageWarningEvent += new EventHandler<JazzHubConnectionPageEventArgs>(JazzHubConnectionPageWarning);
            ConnectionPage.JazzHubConnectionPageSetEvent += new EventHandler<JazzHubConnectionPageEventArgs>(JazzHubConnectionPageSet);
            ConnectionPage.JazzHubConnectionPageUnsetEvent += new EventHandler<JazzHubConnectionPageEventArgs>(JazzHubPageUnset);

            data = controller.WizardData as ConnectToJazzHubProjectAreaWizardData;
            mediator.JazzHubConnectionLoggedIn += JazzHubConnection_LoggedIn;
            mediator.JazzHubConnectionLoginError += Repository_LoginError;
            // Runs before the two checks below, which read NewJazzHubConnectionInfo and
            // JazzHubConnectionInUse from the same wizard data.
            controller.CheckForExistingJazzHubConnections();
            if (null != data.NewJazzHubConnectionInfo)
            {
                ConnectionPage.InitializeFromExistingConnectionInfo(data.NewJazzHubConnectionInfo);
            }

            // A connection already in use locks the user field read-only instead of validating it;
            // validation is what drives the events that decide whether Next is enabled.
            if (data.JazzHubConnectionInUse)
            {
                ConnectionPage.SetUserReadOnly();
            }
            else
            {
                ConnectionPage.ValidateUserInputs();
            }
        }

        /// <summary>
        /// Unset always disables Next; id NONE clears the top message, and any other id is shown as
        /// an error.
        /// </summary>
        private void JazzHubPageUnset(object sender, JazzHubConnectionPageEventArgs e)
        {
            if (e.id == JazzHubConnectionPageErrorID.NONE)
            {
                TopStackPanel.ClearError();
            }
            else
            {
                TopStackPanel.OnError(e.message);
            }
            ButtonPanel.EnableNextButton = false;
        }
        /// <summary>
        /// Set always enables Next; any id other than NONE is shown only as a warning, so the user
        /// can still go on.
        /// </summary>
        private void JazzHubConnectionPageSet(object sender, JazzHubConnectionPageEventArgs e)
        {
            if (e.id == JazzHubConnectionPageErrorID.NONE)
            {
                TopStackPanel.ClearError();
            }
            else
            {
                TopStackPanel.OnWarning(e.message);
            }
            ButtonPanel.EnableNextButton = true;
        }
        private void JazzHubConnectionPageError(object sender, JazzHubConnectionPageEventArgs e)
        {
            // Only these three ids show an error and disable Next; other error ids leave the
            // message and the button as they are.
            if (e.id == JazzHubConnectionPageErrorID.INVALID_USER ||e.id ==JazzHubConnectionPageErrorID.INVALID_URI || e.id == JazzHubConnectionPageErrorID.INVALID_HOST_PART)
            {
                TopStackPanel.OnError(e.message);
                ButtonPanel.EnableNextButton = false;
            }
        }
        private void JazzHubConnectionPageWarning(object sender, JazzHubConnectionPageEventArgs e)
        {
            // A read-only user is reported as a warning, and Next is enabled because proceeding is
            // still allowed.
            if (e.id == JazzHubConnectionPageErrorID.USER_READONLY)
            {
                TopStackPanel.OnWarning(e.message);
                ButtonPanel.EnableNextButton = true;
            }
        }

        public delegate void JazzHubEventHandlingUIThread();

        private void Repository_LoginError(object sender, RepositoryOperationEventArgs e)
        {
            JazzHubEventHandlingUIThread jazzHubEventFromUiThread = new JazzHubEventHandlingUIThread(() =>
            {
                // The object casts force a reference comparison, so only errors for the exact
                // repository instance selected in GoNext disable Next; IsLoaded skips pages that
                // are no longer shown.
                if (IsLoaded && (object)e.repository == (object)data.SelectedJazzHubConnection.Handle)
                {
                    ButtonPanel.EnableNextButton = false;
                }
            });
            // Invoke runs the delegate synchronously on the page's UI thread, which WPF requires
            // before button state can be changed.
            Dispatcher.Invoke(DispatcherPriority.Normal, jazzHubEventFromUiThread);
        }

        private void JazzHubConnection_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
        }

        public override void GoNext()
        {
            // Next is disabled before the connection is made and is not re-enabled here, so a
            // failed login leaves it off until a later event.
            ButtonPanel.EnableNextButton = false;
            data.NewJazzHubConnectionInfo = ConnectionPage.NewConnectionInfo;
            // A new repository is created from the info just taken from the sub-page, then wrapped
            // as the selected connection under its display name.
            ITeamRepository repo = JazzHubConnectionClient.DefaultInstance.CreateNewJazzHubConnection(data.NewJazzHubConnectionInfo);
            string connectionName = repo.ConnectionInfo.DisplayName;
            data.SelectedJazzHubConnection = new ListBox_JazzHubConnectionSourceItem(connectionName, repo);
            EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(ConnectionPage.Block_Progress, true, null);


            CommonLoginUtils.Login(Parent, data.SelectedJazzHubConnection.Handle, true, progressViewer);
            // The fetch runs only when the login left the connection established with no error
            // state; otherwise the method returns without navigating.
            if (data.SelectedJazzHubConnection.Handle.State == TeamRepositoryState.ConnectionEstablished && data.SelectedJazzHubConnection.Handle.ErrorState == TeamRepositoryErrorState.None)
            {
                try
                {
                    // A second viewer is attached to the same progress block so that the
                    // project-area fetch reports its progress there.
                    EmbeddedProgressViewer secondProgressView = new EmbeddedProgressViewer(ConnectionPage.Block_Progress, true, null);
                    (Controller as ConnectToJazzHubProjectAreaWizardController).FetchProjectAreas(repo, secondProgressView);
                    // Navigation depends on the ErrorFetchingProjects flag after the fetch;
                    // exceptions from the fetch or from creating the next page go to the handler
                    // below.
                    if (!data.ErrorFetchingProjects){
                      NavigationService.Navigate(Controller.CreateNextPage(this));
                    }

                }
                catch (Exception eL)
                {
                    ExceptionHandler.Handle(this, ProcessUIResources.ERROR_TITLE, ProcessUIResources.UNEXPECTED_PROBLEM_WIZARD, eL);
                }
            }
        }

        // Reset password properties and call base's method to do required cleanup
        public override void Cancel()
        {
            (Controller as ConnectToJazzHubProjectAreaWizardController).ResetPasswordIfNoSaveOption();
            // Runs after the password reset, so the base cleanup happens last.
            base.Cancel();
        }

        // Add content to be displayed in help panel
        private void AddContentToHelpPanel()
        {
            // Registers the help button and panel with the controller's help manager before the
            // panel content is set below.
            Controller.HelpManager.CreateContextHelpActionHandler(this, Help_Button, Help_Panel);

            // Help_Panel content defined here - without XAML
            SimpleContextHelpSectionItem item1 = new SimpleContextHelpSectionItem(
                ProcessUIResources.ConnectToJazzHub_Help_Title, ProcessUIResources.Help_Connect_JazzHub);

            // The help content is built in code as a single section holding the Jazz Hub title and
            // help text.
            SimpleContextHelpControl contextHelpPanel = new SimpleContextHelpControl();
            contextHelpPanel.AddHelpSection(item1);

            Help_Panel.SetHelpContent(contextHelpPanel);
        }
    }
}
