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
        private int maxResults;
        private string patternMatches;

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
            maxResults = 10;
            patternMatches = string.Empty;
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
        /// Gets and sets the Max number of results the search dialogs ask for; their result limit
        /// boxes are bound to it.
        /// </summary>
        public int MaxResults {
            get {
                return maxResults;
            }
            set {
                maxResults = value;
            }
        }

        /// <summary>
        /// Gets and sets the file name pattern last entered in the file search.
        /// </summary>
        public string PatternMatches {
            get {
                return patternMatches;
            }
            set {
                patternMatches = value;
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
