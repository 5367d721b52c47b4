namespace com.ibm.team.filesystem.ui.searchdata
{
    /// <summary>
    /// One shared instance, created by the static constructor, holds the per-search result limits
    /// for the whole process.
    /// </summary>
    public class SearchPersistedData
    {
        private int fileSearchMaxResults;
        private int baselineSearchMaxResults;
        private int changeSetSearchMaxResults;
        private int locksSearchMaxResults;
        private int workspaceStreamSearchMaxResults;

        /// <summary>
        /// Constructor
        /// </summary>
        private SearchPersistedData()
        {
            // Every limit starts at 10. The workspace/stream limit is set through its field and
            // the others through their setters, with the same effect.
            FileSearchMaxResults = 10;
            BaselineSearchMaxResults = 10;
            ChangeSetSearchMaxResults = 10;
            LocksSearchMaxResults = 10;
            workspaceStreamSearchMaxResults = 10;
        }

        /// <summary>
        /// Gets the single SearchPersistedData instance.
        /// </summary>
        public static SearchPersistedData Instance {
            get;
            private set;
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        static SearchPersistedData() {
            Instance = new SearchPersistedData();
        }

        /// <summary>
        /// Gets and sets the Max number of baselines to be returned by the Search.
        /// </summary>
        public int BaselineSearchMaxResults {
            // No range check is made, so zero and negative values are stored as given.
            get {
                return baselineSearchMaxResults;
            }
            set {
                baselineSearchMaxResults = value;
            }
        }

        /// <summary>
        /// Gets and sets the Max number of ChangeSets to be returned by the Search.
        /// </summary>
        public int ChangeSetSearchMaxResults {
            get {
                return changeSetSearchMaxResults;
            }
            set {
                changeSetSearchMaxResults = value;
            }
        }

        /// <summary>
        /// Gets and sets the Max number of Locks to be returned by the Search.
        /// </summary>
        public int LocksSearchMaxResults {
            get {
                return locksSearchMaxResults;
            }
            set {
                locksSearchMaxResults = value;
            }
        }

        /// <summary>
        /// Gets and sets the Max number of WorkspaceStreams to be returned by the Search.
        /// </summary>
        public int WorkspaceStreamSearchMaxResults {
            // Same as the other limits: any int is accepted unchanged.
            get {
                return workspaceStreamSearchMaxResults;
            }
            set {
                workspaceStreamSearchMaxResults = value;
            }
        }

        /// <summary>
        /// Gets and sets the MAx number of FileBags to be returned by the Search
        /// </summary>
        public int FileSearchMaxResults {
            get {
                return fileSearchMaxResults;
            }
            set {
                fileSearchMaxResults = value;
            }
        }
    }
}
