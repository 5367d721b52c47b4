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
            // The argument order is reversed, so a null or empty repoURL throws with the repoURL
            // value itself as the message text.
            AssertNotNullOrEmpty(repoURL, "Repository Url cannot be null");
            AssertNotNullOrEmpty(linkType, "Link Type cannot be null");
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
