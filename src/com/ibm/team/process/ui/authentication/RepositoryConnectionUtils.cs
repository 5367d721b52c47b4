using System;
using System.Windows;
using System.Windows.Threading;

using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client.internalimpl;

using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication.resources;

namespace com.ibm.team.process.ui.authentication
{
    public class RepositoryConnectionUtils
    {

        /// <summary>
        /// Lock object and flag for background auto login; neither is read in the code of this
        /// class.
        /// </summary>
        private static Object synchronizeAutoLogin = new Object();
        private static volatile bool autoLoginStarted = false;

        public delegate void Validate();

        /// <summary>
        /// This method initiates the creation and login of a new repository that has not yet been defined
        /// </summary>
        /// <param name="parent">dependency object</param>
        /// <returns>TeamRepository</returns>
        /// 
        public static ITeamRepository CreateNewRepositoryConnection(DependencyObject parent)
        {
            return RepositoryConnectionDialog.CreateNewRepositoryConnection(parent, null, null, true);
        }

        /// <summary>
        /// Logs in to an already defined repository, or, when none exists for the URI and a parent
        /// is given, opens the create-connection dialog on the parent's UI thread. A null parent
        /// with an unknown URI yields null.
        /// </summary>
        public static ITeamRepository ValidateRepositoryConnection(DependencyObject parent, string repositoryURI, IProgressViewer viewer)
        {
            ITeamRepository repo = LoginIfValidRepository(repositoryURI, parent, viewer);

            if (repo == null && parent != null)
            {
                return CreateNewRepositoryInUIThread(parent.Dispatcher, repositoryURI);
            }
            return repo;
        }

        /// <summary>
        /// Same as the parent overload but always falls back to the create dialog; the dispatcher
        /// must not be null.
        /// </summary>
        public static ITeamRepository ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI, IProgressViewer viewer)
        {
            ITeamRepository repo = LoginIfValidRepository(repositoryURI, dispatcher, viewer);
            if (repo == null)
            {
                return CreateNewRepositoryInUIThread(dispatcher, repositoryURI);
            }
            return repo;
        }

        /// <summary>
        /// This method validates that:
        ///   1) there is a non-blank repository uri dialog parameter
        ///   2) there exists a defined repository for the non-blank repository uri 
        ///   3) that this repository is logged in default foreground=false
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="repositoryURI"></param>
        /// <returns></returns>
        public static ITeamRepository ValidateRepositoryConnection(DependencyObject parent, string repositoryURI)
        {
            ITeamRepository repo = LoginIfValidRepository(repositoryURI, parent, null);

            if (repo == null && parent != null)
            {
                return CreateNewRepositoryInUIThread(parent.Dispatcher, repositoryURI);
            }
            return repo;
        }

        /// <summary>
        /// A null URI skips the lookup and opens the create dialog straight away, with no initial
        /// address.
        /// </summary>
        public static ITeamRepository ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI)
        {
            ITeamRepository repo = null;
            if (repositoryURI != null)
            {
                repo = LoginIfValidRepository(repositoryURI, dispatcher, null);
            }
            if (repo == null)
            {
                return CreateNewRepositoryInUIThread(dispatcher, repositoryURI);
            }
            return repo;
        }

        /// <summary>
        /// Starts a background login for every auto-login connection that has no error and is not
        /// already logged in; connections in an error state are left alone until cleared elsewhere.
        /// </summary>
        public static void AutologinAll()
        {
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            ITeamRepository[] repos = client.GetTeamRepositories();
            if (repos != null && repos.Length > 0)
            {
                foreach (ITeamRepository repo in repos)
                {
                    if (repo.ConnectionInfo.AutoLogin)
                    {
                        if (repo.ErrorState == TeamRepositoryErrorState.NONE && repo.State != TeamRepositoryState.LOGGED_IN)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Logging into " + repo.ConnectionInfo.RepositoryURI + " as a part of auto login all");
                            RepositoryConnectionUtils.Login(null, repo, LoginOptions.AUTO_LOGIN_OPTIONS);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// autologin is called by loginifvalidrepository and is initially defaulted to foreground=false
        /// so the user does not know there is an issue with auth and it can't be presented in the ui
        /// that issue involves the client command line for example.
        /// 
        /// There is no guarantee that anyone called Login if logging in quickly, however the status was 
        /// not being refreshed for repositories that were logging in.  So this method quickly returns
        /// if the repository is logging in or already logged in.
        /// 
        /// This method assumes that the UI is handling the connection type for example the RCH will not
        /// pass in the connection information for non TeamRepositoryConnectionType.Web
        /// </summary>
        /// <param name="repo"></param>
        private static void Autologin(DependencyObject parent, ITeamRepository repo)
        {
            if (repo == null)
            {
                return;
            }
            if (repo.State == TeamRepositoryState.LOGGED_IN)
            {
                return;
            }
            if (repo.ErrorState != TeamRepositoryErrorState.NONE)
            {
                return;
            }
            if (!repo.ConnectionInfo.AutoLogin)
            {
                return;
            }

            // A FrameworkElement's own dispatcher is used so status appears on its UI thread;
            // otherwise the calling thread's dispatcher is taken, which creates one if that thread
            // has none.
            Dispatcher dispatcher = null;
            if (parent is FrameworkElement)
            {
                dispatcher = ((FrameworkElement)parent).Dispatcher;
            }
            else
            {
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, AuthenticationUIResources.Login);

            // Passed false, unlike the foreground paths, which pass true.
            RepositoryConnectionDialog.Login(parent, repo, false, viewer);
        }

        /// <summary>
        /// Handles login to the specified repository depending on the LoginOptions.
        /// </summary>
        /// <param name="parent">DependencyObject for the login dialog</param>
        /// <param name="repo">ITeamRepository repository from which to initiate login</param>
        /// <param name="viewer">IProgressViewer implementation for determining how to show progress</param>
        public static void Login(DependencyObject parent, ITeamRepository repo, IProgressViewer viewer)
        {
            if (repo == null)
            {
                return;
            }
            // A given viewer goes straight to the dialog login with true; without one the default
            // foreground progress dialog is used.
            if (viewer != null)
            {
                RepositoryConnectionDialog.Login(parent, repo, true, viewer);
            }
            else
            {
                Login(parent, repo);
            }
        }

        /// <summary>
        /// Default the login behavior to a foreground progress monitor. If the parent is not a frameworkelement it will not work so nested foreground logins will not show properly.
        /// This is the preferred method unless the behavior cannot be overridden by a caller and they preferred a background load.
        /// </summary>
        /// <param name="parent">FrameworkElement for the the login dialog, can be null</param>
        /// <param name="repo">ITeamRepository</param>
        public static void Login(DependencyObject parent, ITeamRepository repo)
        {
            Login(parent, repo, LoginOptions.DEFAULT_LOGIN_OPTIONS);
        }

        public static void Login(DependencyObject parent, ITeamRepository repo, LoginOptions options)
        {
            if (repo == null)
            {
                return;
            }
            // Foreground logins show a progress dialog owned by the parent when it is a
            // FrameworkElement; background logins go through Autologin and are silently skipped
            // unless the connection has auto login set and no error state.
            if (options.Foreground)
            {
                IProgressViewer viewer = new ProgressMonitorDialog(parent as FrameworkElement, AuthenticationUIResources.Login);
                RepositoryConnectionDialog.Login(parent, repo, options.Blocking, options.Foreground, viewer);
            }
            else
            {
                Autologin(parent, repo);
            }
        }

        /// <summary>
        /// Any state other than LOGGED_IN, including logging in, counts as not logged in.
        /// </summary>
        public static bool IsRepoLoggedIn(ITeamRepository repo)
        {
            if (repo == null)
            {
                return false;
            }

            if (repo.State == TeamRepositoryState.LOGGED_IN)
            {
                return true;
            }

            return false;
        }

        private static void Login(Dispatcher dispatcher, ITeamRepository repo, IProgressViewer viewer)
        {
            if (repo == null)
            {
                return;
            }
            if (viewer != null)
            {
                RepositoryConnectionDialog.Login(dispatcher, repo, true, viewer);
            }
            else
            {
                Login(dispatcher, repo);
            }
        }

        /// <summary>
        /// Default the login behavior to a foreground progress monitor without a parent window.
        /// </summary>
        /// <param name="dispatcher">Dispatcher for the login dialog</param>
        /// <param name="repo">ITeamRepository</param>
        private static void Login(Dispatcher dispatcher, ITeamRepository repo)
        {
            if (repo == null)
            {
                return;
            }
            IProgressViewer viewer = new ProgressMonitorDialog(null, AuthenticationUIResources.Login);
            RepositoryConnectionDialog.Login(dispatcher, repo, true, viewer);
        }

        private static ITeamRepository LoginIfValidRepository(string repositoryURI, DependencyObject parent, IProgressViewer viewer)
        {
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
            if (repo != null)
            {
                // Also retries logged-in repositories that carry an error state.
                if ((repo.State != TeamRepositoryState.LOGGED_IN) || (repo.ErrorState != TeamRepositoryErrorState.NONE))
                {
                    Login(parent, repo, viewer);
                }
            }
            // Returns the repository whether or not the login succeeded; null only when no
            // connection is defined for the URI.
            return repo;
        }

        private static ITeamRepository LoginIfValidRepository(string repositoryURI, Dispatcher dispatcher, IProgressViewer viewer)
        {
            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
            if (repo != null)
            {
                if ((repo.State != TeamRepositoryState.LOGGED_IN) || (repo.ErrorState != TeamRepositoryErrorState.NONE))
                {
                    Login(dispatcher, repo, viewer);
                }
            }
            return repo;
        }
        private static ITeamRepository CreateNewRepositoryInUIThread(Dispatcher dispatcher, string initialURI)
        {

            ITeamRepository repo = null;
            // Runs synchronously through Invoke, so repo is assigned before it is returned; it
            // stays null if the user cancels the dialog.
            Validate validateRunnable = delegate()
            {
                repo = RepositoryConnectionDialog.CreateNewRepositoryConnection(null, null, initialURI, true);
            };

            dispatcher.Invoke(DispatcherPriority.Normal, validateRunnable);

            return repo;

        }

        /// <summary>
        /// call this method to see if the url repository is currently logged in.
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="repositoryUrl"></param>
        /// <returns></returns>
        public static bool LoginSuccessfully(Dispatcher dispatcher, string repositoryUrl)
        {
            // Note that an unknown URL opens the create-connection dialog before the state is
            // checked.
            if (string.IsNullOrEmpty(repositoryUrl)) { return false; }
            ITeamRepository targetRepository = RepositoryConnectionUtils.ValidateRepositoryConnection(dispatcher, repositoryUrl);
            if (targetRepository == null)
            {
                return false;
            }

            return targetRepository.State == TeamRepositoryState.LOGGED_IN;

        }
    }
}
