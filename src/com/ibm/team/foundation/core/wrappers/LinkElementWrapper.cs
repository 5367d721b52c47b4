using System;

namespace com.ibm.team.foundation.core.wrappers
{
    /// <summary>
    /// Wrapper for a link element that carries its own repository URL.
    /// </summary>
    public class LinkElementWrapper : Wrapper
    {
        private readonly String repoURL;

        /// <summary>
        /// Gets the value of the LinkType
        /// </summary>
        /// <value>LinkType</value>
        public String LinkType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value of ItemId
        /// </summary>
        /// <value>ItemId</value>
        public String ItemId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value of WebUri
        /// </summary>
        /// <value>WebUri</value>
        public Uri WebUri
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new instance of a LinkElementWrapper
        /// </summary>
        /// <param name="repoURL">Repository URl</param>
        /// <param name="linkType">Link Type</param>
        /// <param name="itemId">Item Id</param>
        /// <param name="webUri">Uri</param>
        public LinkElementWrapper(String repoURL, String linkType, String itemId, Uri webUri)
        {
            // A null or empty repoURL or linkType throws with the given message text.
            AssertNotNullOrEmpty("Repository Url cannot be null", repoURL);
            AssertNotNullOrEmpty("Link Type cannot be null", linkType);
            this.repoURL = repoURL;
            this.LinkType = linkType;
            // itemId and webUri are not checked and may be null.
            this.ItemId = itemId;
            this.WebUri = webUri;
        }

        /// <summary>
        /// Get the URL of the repository which this ubiquitous object comes from
        /// </summary>
        public override string RepositoryURL
        {
            get { return repoURL; }
        }
    }
}
