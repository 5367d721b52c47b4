using System;

namespace com.ibm.team.foundation.core.wrappers
{
    /// <summary>
    /// Base class for items shown in views. Subclasses supply RepositoryURL.
    /// </summary>
    public abstract class Wrapper {

        public Wrapper()
        {
            this.SupportsFavorites = false;
        }

        /// <summary>
        /// The first argument is the text of the exception message, not the parameter name.
        /// </summary>
        protected static void AssertNotNullOrEmpty(String name, String arg) {
            if (String.IsNullOrEmpty(arg)) {
                // A null or empty string throws ArgumentNullException with the message as its
                // paramName.
                throw new ArgumentNullException(name + " must not be null or empty");
            }
        }

        protected static void AssertNotNull(String name, Object arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(name + " must not be null or empty");
            }
        }

        /// <summary>
        /// Both hints are null until a caller sets them.
        /// </summary>
        public WrapperContext? ContextHint { get; set; }

        public WrapperViewContext? ViewHint { get; set; }

        public Boolean SupportsFavorites { get; set; }

        /// <summary>
        /// Get the URL of the repository which this ubiquitous object comes from
        /// </summary>
        public abstract String RepositoryURL
        {
            get;
        }

        /// <summary>
        /// Get the wrapper data representing information about this wrapper item
        /// </summary>
        public virtual WrapperData GetWrapperData()
        {
            return new WrapperData
            {
                RepoURL = this.RepositoryURL,
            };
        }

    }
}
