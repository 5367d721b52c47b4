using System;
using com.ibm.team.foundation.ui.wizards;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using System.Windows.Resources;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.common.util;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.client;
using com.ibm.team.process;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// This page is used when a new repository connection is created to be connected.
    /// </summary>
    public partial class ConnectProjAreaPageFn0 : RTCPage
    {
        /// <summary>
        /// Page for entering a new connection. GoNext creates the connection and starts login;
        /// moving forward happens in Repository_LoggedIn, not in GoNext.
        /// </summary>
        private ConnectToProjectAreaWizardData data;
        /// <summary>
        /// Mediator events fire for any repository, so each handler checks for the selected
        /// repository's handle before acting.
        /// </summary>
        private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();

        public ConnectProjAreaPageFn0(WizardController wizardController) :
            base(wizardController)
        {
            this.data = base.Controller.WizardData as ConnectToProjectAreaWizardData;
            InitializeComponent();
            ButtonPanel.SetNavigationHandler(this);

            //Repository Connection Page Event Handlers
            ConnectionPage.RepositoryConnectionPageErrorEvent += new EventHandler<RepositoryConnectionPageEventArgs>(this.RepositoryPageError);
            ConnectionPage.RepositoryConnectionPageSetEvent += new EventHandler<RepositoryConnectionPageEventArgs>(this.RepositoryPageSet);
            ConnectionPage.RepositoryConnectionPageUnsetEvent += new EventHandler<RepositoryConnectionPageEventArgs>(this.RepositoryPageUnset);
            
            // When the user comes back to this page, the fields are refilled from the info stored
            // by an earlier GoNext.
            if(this.data.NewRepositoryConnectionInfo != null)
            {
                this.ConnectionPage.InitializeFromExistingConnectionInfo(this.data.NewRepositoryConnectionInfo);
            }

            // These subscriptions stay active until Cleanup removes them. The controller calls
            // Cleanup for every page it created.
            this.SetupSubscriptions();
        }

        //Event handler for when there is an error
        void RepositoryPageError(object sender, RepositoryConnectionPageEventArgs e)
        {
            // Missing or invalid credentials and URI errors block progress, so the Next button is
            // disabled.
            if (e.id == RepositoryConnectionPageErrorID.NO_USERNAME_AND_PASSWORD || e.id == RepositoryConnectionPageErrorID.NO_URI || e.id == RepositoryConnectionPageErrorID.PASSWORD_WITHOUT_USERNAME || e.id == RepositoryConnectionPageErrorID.USERNAME_WITHOUT_PASSWORD || e.id == RepositoryConnectionPageErrorID.INVALID_CHAR ||   e.id == RepositoryConnectionPageErrorID.OSLC_URI_INVALID)
            {
                // display red error banner
                this.TopStackPanel.OnError(e.message);
                this.ButtonPanel.EnableNextButton = false;
            }
            else if (e.id == RepositoryConnectionPageErrorID.NO_DISPLAY_NAME || e.id == RepositoryConnectionPageErrorID.DISPLAY_NAME_NOT_UNIQUE)
            {
                //display warning banner
                this.TopStackPanel.OnWarning(e.message);
                this.ButtonPanel.EnableNextButton = true;
            }
        }
    
        //Event handler for when there is a success with username and password validated
        void RepositoryPageSet(object sender, RepositoryConnectionPageEventArgs e)
        {

            if (e.id == RepositoryConnectionPageErrorID.NO_ERROR) // No errors to report
            {
                // clear banner
                this.TopStackPanel.ClearError();
            }
            else
            {
                this.TopStackPanel.OnWarning(e.message);
            }
            // No other errors, should enable next button
            this.ButtonPanel.EnableNextButton = true;

        }
        
        //Event handler for when the connection info is no longer valid
        void RepositoryPageUnset(object sender, RepositoryConnectionPageEventArgs e)
        {

            if (e.id == RepositoryConnectionPageErrorID.NO_ERROR) // No errors to report
            {
                // clear banner
                this.TopStackPanel.ClearError();
            }
            else
            {
                this.TopStackPanel.OnError(e.message);
            }
            // Unset always disables the Next button, even when it reports NO_ERROR.
            this.ButtonPanel.EnableNextButton = false;
        }

        
        #region External Events

        //Event handler for when an error is thrown when a user attempts to login
        void Repository_LoginError(object sender, RepositoryOperationEventArgs e)
        {

            // The mediator may raise this event off the UI thread. Dispatcher.Invoke runs the
            // delegate on the UI thread and waits for it to finish.
            RepositoryEventHandlingUIThread repositoryMessageEvent = delegate
            {
                // IsLoaded skips pages the user has already left, because their subscriptions may
                // still be active.
                if (this.IsLoaded && e.repository == this.data.SelectedRepository.Handle)
                {
                    this.ButtonPanel.EnableNextButton = false;
                }
            };

            //Changes to UI should be performed on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, repositoryMessageEvent);

        }
        
        //Event handler for when a user has successfully logged in
        void Repository_LoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RepositoryEventHandlingUIThread repositoryMessageEvent = delegate
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ConnectProjectAreaPageFn0: Entering Repository_LoggedIn delegate");

                if (this.IsLoaded && e.repository == this.data.SelectedRepository.Handle)
                {
                    this.ButtonPanel.EnableNextButton = true;
                    // Navigation happens here because login completion arrives as an event rather
                    // than as a return from Login.
                    this.NavigationService.Navigate(base.Controller.CreateNextPage(this));
                }

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ConnectProjectAreaPageFn0: Exiting Repository_LoggedIn delegate");
            };

            //Changes to UI should be performed on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, repositoryMessageEvent);
        }

        public delegate void RepositoryEventHandlingUIThread();
        
        #endregion

        //OVerridden method to handle the clicking of the Next-Button
        public override void GoNext()
        {
            // Disabled so that a repeated click cannot create a second connection. It is
            // re-enabled by a successful login or by a later Set event from the connection page.
            this.ButtonPanel.EnableNextButton = false;

            // Stored so the constructor can restore these fields if the user returns to this page.
            this.data.NewRepositoryConnectionInfo = this.ConnectionPage.NewConnectionInfo;
            // Each call creates a new connection, so going back and pressing Next again creates
            // another one.
            ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.CreateNewRepositoryConnection(data.NewRepositoryConnectionInfo);

            string itemName = teamRepository.ConnectionInfo.DisplayName;
            // Replacing the selection makes the login event handlers match this new handle.
            this.data.SelectedRepository = new ListBox_RepositorySourceItem(itemName, teamRepository);

            CommonLoginUtils.Login(base.Parent, this.data.SelectedRepository.Handle);
        }

        //Called when the instance is being constructed
        new private void SetupSubscriptions()
        {
            //Subscription to the Repository Login Event
            this.mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(Repository_LoggedIn);
            //Subscription to the Repository Login Error Event
            this.mediator.RepositoryLoginError += new EventHandler<RepositoryOperationEventArgs>(Repository_LoginError);
        }

        private void RemoveSubscriptions()
        {
            // A fresh delegate still removes the handler, because delegate equality compares the
            // target and the method.
            this.mediator.RepositoryLoggedIn -= new EventHandler<RepositoryOperationEventArgs>(Repository_LoggedIn);
            this.mediator.RepositoryLoginError -= new EventHandler<RepositoryOperationEventArgs>(Repository_LoginError);
        }

        public override void Cleanup()
        {
            this.RemoveSubscriptions();
            base.Cleanup();
        }
    }

}
