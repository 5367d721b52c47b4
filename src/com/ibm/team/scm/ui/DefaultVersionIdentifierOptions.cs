using System;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui {
    /// <summary>
    ///  Object that contains options for displaying version identifier labels
    /// </summary>
    public class DefaultVersionIdentifierOptions : IVersionIdentifierOptions {
        
        /// <summary>
        /// All flags are fixed at construction. The version is shown in all three views, and the
        /// full identifier stays false through the field default.
        /// </summary>
        private readonly bool _showVersionInHistory = true;
        private readonly bool _showVersionInIntermediateHistory = true;
        private readonly bool _showVersionInRepositoryBrowser = true;
        private readonly bool _showFullVersionId;

        private DefaultVersionIdentifierOptions() {
        }

        /**
         * <summary>Default instance; cannot be changed.</summary>
         */
        public static DefaultVersionIdentifierOptions Instance {
            get {
                return _instance;
            }
        }

        private static readonly DefaultVersionIdentifierOptions _instance;

        /// <summary>
        /// The single shared instance is built once in the static constructor, which is why the
        /// constructor is private.
        /// </summary>
        static DefaultVersionIdentifierOptions() {
             _instance = new DefaultVersionIdentifierOptions();
        }

        /**
         * <summary>Flag to determine to show versions in the history page. Cannot be changed.</summary>
         */
        public Boolean ShowVersionInHistory {
            get {
                return _showVersionInHistory;
            }
            // The setter exists for the interface and discards the value, so assignments through
            // IVersionIdentifierOptions have no effect on this instance.
            set {
                
            }
        }
		 
		/**
         * <summary>Flag to determine to show versions in the intermediate history tree. Cannot be changed.</summary>
         */
        public Boolean ShowVersionInIntermediateHistory {
            get {
                return _showVersionInIntermediateHistory;
            }
            set {
                
            }
        }

		 
		/**
         * <summary>Flag to determine to show versions in the repository browser tree. Cannot be changed.</summary>
         */
        public Boolean ShowVersionInRepositoryBrowser {
            get {
                return _showVersionInRepositoryBrowser;
            }
            set {
                
            }
        }

        /**
         * <summary>Flag to determine to show the full version identifier (eg URI based IDs). This will 
		 * return false. Cannot be changed.</summary>
         */
        public bool ShowFullVersionId {
            get {
                return _showFullVersionId;
            }
            set {

            }
        }

    }
}
