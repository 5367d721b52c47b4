namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Provides access to SccProvider options. 
    /// </summary>
    public interface ISccProviderOptions
    {
        /// <summary>
        /// true means projects mapped in repository browser will share with 
        /// configured projects (projects checked out or used to check out 
        /// another project from a stream).
        /// </summary>
        bool ShareProjects { get; set; }

        /// <summary>
        /// indicates how many threads to use in enumeration. default is 2
        /// </summary>
        int MaximumThreads { get; set; }
    }
}
