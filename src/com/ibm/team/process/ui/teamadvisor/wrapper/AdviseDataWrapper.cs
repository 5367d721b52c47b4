namespace com.ibm.team.process.ui.teamadvisor.wrapper
{
    using com.ibm.team.foundation.core.data;
    using com.ibm.team.foundation.core.wrappers;

    /// <summary>
    /// Wraps an advise data so that context menu item can handle different advise based action. 
    /// </summary>
    public class AdviseDataWrapper : Wrapper
    {
        /// <summary>
        /// Repository URL
        /// </summary>
        private string repositoryURL;

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public AdviseData Data
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AdviseDataWrapper"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public AdviseDataWrapper(AdviseData data)
        {
            // Fails at creation, so RepositoryURL and Data are never read from a null advice.
            AssertNotNull("Data should not be null", data);
            
            // The URL is captured once; later changes on the advice data are not seen by
            // RepositoryURL.
            this.repositoryURL = data.RepositoryURL;
            this.Data = data;

            // Marks the wrapper as a team advisor context so context menu contributors can handle
            // it as advice.
            ViewHint = WrapperViewContext.TEAM_ADVISOR;
        }

        /// <summary>
        /// Gets the repository URL.
        /// </summary>
        /// <value>The repository URL.</value>
        public override string RepositoryURL
        {
            get { return this.repositoryURL; }
        }
    }
}
