/*
 * Defines event-argument types and one shared mediator through which parts of the program announce
 * sandbox and workspace changes to subscribers. A publisher calls an On... method, which builds
 * the matching EventArgs and invokes its event; when no handler is attached the call does nothing.
 * Connect and reconnect pass an existing SandboxWorkingCopy through, while disconnect, remove and
 * load/unload build a new one from the sandbox string. Subscribers must attach to DefaultInstance,
 * since the constructor is private and every event lives on that one object.
 */
using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>
    /// Carries the four identifiers of a newly added change set; the setters are private, so the
    /// values are fixed once the constructor runs.
    /// </summary>
    public class NewChangeSetAddedEventArgs : EventArgs
    {
        public String ChangeSetId { get; private set; }

        public String ComponentId { get; private set; }

        public String WorkspaceId { get; private set; }

        public String RepoURL { get; private set; }

        public NewChangeSetAddedEventArgs(String csId, String compId, String workspaceId, String repoURL)
        {
            this.ChangeSetId = csId;
            this.ComponentId = compId;
            this.WorkspaceId = workspaceId;
            this.RepoURL = repoURL;
        }
    }

    /// <summary>
    /// Pairs a sandbox string with the repository it logged in to; both fields are readonly.
    /// </summary>
    public class SandboxLoginEventArgs : EventArgs
    {
        public readonly String sandbox;
        public readonly ITeamRepository repository;

        public SandboxLoginEventArgs(String sandbox, ITeamRepository repository)
        {
            this.sandbox = sandbox;
            this.repository = repository;
        }
    }

    public class FilesystemEventMediator
    {
        private static FilesystemEventMediator instance = null;
        private static Object lockInstance = new Object();

        private FilesystemEventMediator() { }

        /// <summary>
        /// Creates the instance on first access; the lock around the null check keeps two threads
        /// from each creating one.
        /// </summary>
        public static FilesystemEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FilesystemEventMediator();
                    }

                }
                return instance;
            }
        }

        public event EventHandler<SandboxEventArgs> SandboxReconnected;

        public void OnSandboxReconnected(SandboxWorkingCopy sandbox)
        {
            if (SandboxReconnected != null)
            {
                SandboxReconnected(this, new SandboxEventArgs(sandbox));
            }
        }

        public event EventHandler<SandboxEventArgs> SandboxConnected;

        public void OnSandboxConnected(SandboxWorkingCopy sandbox)
        {
            if (SandboxConnected != null)
            {
                SandboxConnected(this, new SandboxEventArgs(sandbox));
            }
        }

        public event EventHandler<SandboxEventArgs> SandboxDisconnected;

        public void OnSandboxDisconnected(string sandbox)
        {
            if (SandboxDisconnected != null)
            {
                SandboxDisconnected(this, new SandboxEventArgs(new SandboxWorkingCopy(sandbox)));
            }
        }

        public event EventHandler<SandboxEventArgs> SandboxRemoved;

        public void OnSandboxRemoved(string sandbox)
        {
            if (SandboxRemoved != null)
            {
                SandboxRemoved(this, new SandboxEventArgs(new SandboxWorkingCopy(sandbox)));
            }
        }

        public event EventHandler<SandboxLoginEventArgs> SandboxLoggedIn;

        public void OnSandboxLoggedIn(String sandbox, ITeamRepository repository)
        {
            if (SandboxLoggedIn != null)
            {
                SandboxLoggedIn(this, new SandboxLoginEventArgs(sandbox, repository));
            }
        }

        public event EventHandler<SandboxWorkspaceActivityEventArgs> StoreFilterData;

        /// <summary>
        /// Connection and login events name the mediator itself as sender, while this method and
        /// the workspace-tracking, change-set and load/unload methods forward the caller's sender.
        /// </summary>
        public void OnStoreFilterData(object sender, string sandbox, string[] componentIds, int filter)
        {
            if (StoreFilterData != null)
            {
                // Uses the string, string-array, int constructor, so only filterData is set and
                // trackedWorkspace stays null.
                StoreFilterData(sender, new SandboxWorkspaceActivityEventArgs(sandbox, componentIds, filter));
            }
        }

        public event EventHandler<SandboxWorkspaceActivityEventArgs> TrackWorkspace;
        
        public void OnTrackWorkspace(object sender, String repositoryURI, String sandbox, String workspaceId)
        {
            if (TrackWorkspace != null)
            {
                // The three-string constructor fills trackedWorkspace and leaves filterData null;
                // TrackedWorkspaceData receives sandbox before repositoryURI.
                TrackWorkspace(sender, new SandboxWorkspaceActivityEventArgs(repositoryURI, sandbox, workspaceId));
            }
        }

        public event EventHandler<SandboxWorkspaceActivityEventArgs> DoNotTrackWorkspace;

        public void OnDoNotTrackWorkspace(object sender, String repositoryURI, String sandbox, String workspaceId)
        {
            if (DoNotTrackWorkspace != null)
            {
                DoNotTrackWorkspace(sender, new SandboxWorkspaceActivityEventArgs(repositoryURI, sandbox, workspaceId));
            }
        }

        public event EventHandler<NewChangeSetAddedEventArgs> NewChangeSetAdded;

        public void OnNewChangeSetAdded(object sender, String repositoryURI, String changeSetId, String componentId, String workspaceId)
        {
            if (NewChangeSetAdded != null)
            {
                // Arguments are reordered here: this method takes the repository URI first but the
                // EventArgs constructor takes it last, so (uri, cs, comp, ws) becomes (cs, comp,
                // ws, uri).
                NewChangeSetAdded(sender, new NewChangeSetAddedEventArgs(changeSetId, componentId, workspaceId, repositoryURI));
            }
        }

        public event EventHandler<SandboxEventArgs> LoadedUnloadedElements;

        public void OnElementsLoadedUnloaded(object sender, string sandbox)
        {
            if (LoadedUnloadedElements != null)
            {
                LoadedUnloadedElements(sender, new SandboxEventArgs(new SandboxWorkingCopy(sandbox)));
            }
        }        
    }
}
