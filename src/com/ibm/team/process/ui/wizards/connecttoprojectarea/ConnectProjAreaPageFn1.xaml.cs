using System;
using System.Linq;
using com.ibm.team.foundation.ui.wizards;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.repository.common;
using System.Windows.Resources;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// Page to select/create repository connections
    /// </summary>
    public partial class ConnectProjAreaPageFn1 : RTCPage
    {
        private ConnectToProjectAreaWizardData data;

        public ConnectProjAreaPageFn1(WizardController wizardController) :
            base(wizardController)
        {
            
            this.data = base.Controller.WizardData as ConnectToProjectAreaWizardData;
            // DataContext is assigned before InitializeComponent, so the XAML bindings resolve
            // against the wizard data from the start.
            this.DataContext = this.data;
            InitializeComponent();
            ButtonPanel.SetNavigationHandler(this);

            //Is there any repositories to choose from?
            if (data.RepositoryListSource.Count == 0)
            {
                //No repositories to chose from, force creation of a new repo connection.
                this.RadioButton_CreateNewRepositoryConnection.IsChecked = true;
                // With no existing connections, creating a new one is the only path.
                this.RadioButton_ExistingRepositoryConnection.IsEnabled = false;
                
            }
            else
            {
                //There are available repositories to choose from.
                this.RadioButton_ExistingRepositoryConnection.IsChecked = true;
                ListBox_Repositories.Focus();

                //Initialize to the first repo connection in the repo list.
                if (data.SelectedRepository == null)
                {
                    this.ListBox_Repositories.SelectedIndex = 0;
                    this.data.SelectedRepository = this.data.RepositoryListSource[0];
                }
                else
                {
                    // Load the previously chosen repository info
                    if (data.SelectedRepository.Handle != null)
                    {
                        // When no entry matches the earlier selection, the first entry is
                        // selected.
                        int repoIndex = 0;
                        for (int i = 0; i < data.RepositoryListSource.Count; i++)
                        {
                            // Uses RepositoryComparer instead of reference equality, because the
                            // stored item can hold a different handle object for the same
                            // repository.
                            if (new RepositoryComparer().Equals(data.SelectedRepository.Handle, data.RepositoryListSource[i].Handle))
                            {
                                repoIndex = i;
                                break;
                            }
                        }
                        this.ListBox_Repositories.SelectedIndex = repoIndex;
                    }
                }
            }
        }

        /// <summary>
        /// A new repository has been selected. Update the repository handle in 
        /// the operation data.
        /// </summary>
        private void OnSelectRepoConn(object sender, SelectionChangedEventArgs args)
        {
            // Push the selected repository to the wizard data.
            ListBox_RepositorySourceItem currentItem = ListBox_Repositories.SelectedItem as ListBox_RepositorySourceItem;
            if (currentItem != null)
            {
                this.data.SelectedRepository = currentItem;
            }
        }


        /// <summary>
        /// Go to the next page. Method is overridden in base class.
        /// </summary>
        public override void GoNext()
        {
            // IsChecked is a nullable bool, so a null value counts as unchecked.
            if(this.RadioButton_ExistingRepositoryConnection.IsChecked == true)
            {
                // This is reset so that a user who earlier chose "create new" is not routed to
                // page Fn0.
                this.data.IsCreateNewRepository = false;

                //Trying to connect to an existing repository connection
                if(this.data.SelectedRepository.Handle != null)
                {
                    if (this.data.SelectedRepository.Handle.State != com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
                    {
                        CommonLoginUtils.Login(base.Parent, this.data.SelectedRepository.Handle);
                    }

                    // The state is read again after Login. If the repository is still not logged
                    // in, the page stays where it is.
                    if(this.data.SelectedRepository.Handle.State == com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
                    {
                        this.NavigationService.Navigate(base.Controller.CreateNextPage(this));
                    }   
                }


            }
            else if(this.RadioButton_CreateNewRepositoryConnection.IsChecked.Value)
            {
                //Trying to create a brand new repository connection
                this.data.IsCreateNewRepository = true;
                // IsCreateNewRepository must be set before this call, so that CreateNextPage
                // returns page Fn0.
                this.NavigationService.Navigate(base.Controller.CreateNextPage(this));
            }
            
        }

    }
}
