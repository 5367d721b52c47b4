using System;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// The events of the repository life cycle, for listeners anywhere in the client.
    /// </summary>
    public interface ITeamRepositoryEventMediator
    {
        /// <summary>
        /// A repository was added to the client.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryAdded;

        /// <summary>
        /// A repository was removed from the client.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryRemoved;

        /// <summary>
        /// A sign-in is about to start.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoggingIn;

        /// <summary>
        /// The server accepted the sign-in; listeners may do further work before the repository
        /// counts as signed in. The event carries a monitor.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryLogInPhase1;

        /// <summary>
        /// The sign-in completed.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedIn;

        /// <summary>
        /// The sign-in failed.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoginError;

        /// <summary>
        /// The user canceled the sign-in.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoginCanceled;

        /// <summary>
        /// A sign-out is about to start; the session is still usable.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryAboutToLogout;

        /// <summary>
        /// The repository signed out.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryLoggedOut;

        /// <summary>
        /// The connection settings changed in a way that matters for signing in or for the name.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryConnectionPropertiesChanged;

        /// <summary>
        /// The server reported a new repository id.
        /// </summary>
        event EventHandler<RepositoryOperationEventArgs> RepositoryIdChanged;

        /// <summary>
        /// A sign-in found that the server was renamed.
        /// </summary>
        event EventHandler<ServerRenamedEventArgs> ServerRenamed;
    }
}
