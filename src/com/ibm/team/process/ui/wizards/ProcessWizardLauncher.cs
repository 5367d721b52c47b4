using System;
using System.Windows;
using com.ibm.team.process.ui.wizards.connecttoprojectarea;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.process.ui.wizards
{
    /// <summary>
    /// Static entry points that create and show the connect-to-project-areas wizard.
    /// </summary>
    public class ProcessWizardLauncher
    {

        /**
         * Summary: Launches the Wizard for connecting a repository from an unspecified origin (Acts as a central point 
         * for executing the Connect To Project Area(s) Wizard.)
         * 
         * Parameters: 
         * parentControl: The dependency object that is triggerring the event, use the 'this' variable unless it is 
         * absolutely necessary to use another object as the parentControl as parentControl is required. << DO NOT USE NULL
         * 
         * Returns: Void
         * */
        public static void ConnectToProjectAreas(DependencyObject parentControl)
        {
            //Create and show ConnectToProjectAreaWizardController
            ConnectToProjectAreaWizardController controller = new ConnectToProjectAreaWizardController(parentControl);
            // The wizard starts on the repository list page, because no repository is
            // pre-selected.
            controller.Show();
            
        }

        /**
         * Summary: Launches the Wizard for connecting to a repository and returns true if the user has successfully navigated to the
         * last page. Returns false otherwise.
         * 
         * Parameters:
         * parentControl: The dependency object that is triggerring the event, use the 'this' variable unless it is 
         * absolutely necessary to use another object as the parentControl as parentControl is required. << DO NOT USE NULL
         * 
         * Returns: Returns true if successfully navigated to the last page, false otherwise
         * */
        public static bool IsConnectedToProjectAreas(DependencyObject parentControl)
        {
            //Create ConnectToProjectAreaWizardController and store it in a variable to access the information presented in the Wizard
            ConnectToProjectAreaWizardController controller = new ConnectToProjectAreaWizardController(parentControl);
            // The result is read right after Show returns. It stays false unless RunOperation
            // finished without throwing.
            controller.Show();

            //We only want to return the IsSuccessfulReturn property of the controller to determine if the wizard completed
            return controller.IsSuccessfulReturn;       
        }

        /// <summary>
        /// Overloaded variant of ConnectToProjectAreas with a pre selected repository
        /// </summary>
        /// <param name="parentControl">DependencyObject</param>
        /// <param name="repository">ITeamRepository</param>
        public static void ConnectToProjectAreas(DependencyObject parentControl, ITeamRepository repository)
        {
            //This is a preselected repository connection, which means they don't have to choose which server to connect to, just which projects

            //Check to see if the currently selected repository is in a logged out state so that they can login
            if (repository.State != com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
            {
                // Login may end without reaching LOGGED_IN, for example when it is cancelled or
                // fails. For that reason the state is read again below instead of assuming
                // success.
                CommonLoginUtils.Login(parentControl, repository);
            }

            //Creates and shows wizard with the preselected repository
            if (repository.State == com.ibm.team.repository.common.TeamRepositoryState.LOGGED_IN)
            {
                // The wizard opens only for a logged-in repository, and in that case it starts on
                // page Fn2.
                ConnectToProjectAreaWizardController controller = new ConnectToProjectAreaWizardController(parentControl, repository);
                controller.Show();
            }
            else
            {
                // Still not logged in, show warning message
                string detailedLoggedInErrorMsg = string.Format(ProcessUIResources.PROJECT_AREA_CONNECT_ERROR_REPO_NOT_LOGGED_IN_UserAction, "link");
                // This is reached only when the repository is still not logged in. The wizard is
                // not opened, and the user sees an error dialog instead.
                MessageDetails msgDetails = new MessageDetails(
                                                                ProcessUIResources.PROJECT_AREA_CONNECT_ERROR_REPO_NOT_LOGGED_IN,
                                                                ProcessUIResources.PROJECT_AREA_CONNECT_ERROR_REPO_NOT_LOGGED_IN_MessageId,
                                                                ProcessUIResources.PROJECT_AREA_CONNECT_ERROR_REPO_NOT_LOGGED_IN_UserAction,
                                                                ProcessUIResources.PROJECT_AREA_CONNECT_ERROR_REPO_NOT_LOGGED_IN_UserExplanation,
                                                                ProductHelpUtil.HelpPage.COLLAB_SOURCE_TO_PROJ_AREA
                                                              );
                MessageDialog.Error(ProcessUIResources.PROJECT_AREA_CONNECT_ERROR_TITLE, msgDetails);

            }
        }

    }
}
