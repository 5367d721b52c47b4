namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Provides access to File Save options. 
    /// </summary>
    public interface ICheckinOptions
    {
        /// <summary>
        /// <code>true</code> to masquerade as IFileAware if underlying provider does 
        /// not provide Eclipse resources.
        /// </summary>
        bool AutoCheckin { get; set; }

        /// <summary>
        /// <code>true</code> to check-in and deliver when saving changes locally.
        /// Optionally disable atomic check-ins
        /// When atomic check-ins are disabled, we will perform a successive transaction for each file.
        /// If disabled, check-in will fail if any of those files were modified outside of eclipse.
        /// </summary>
        bool NonAtomicCommit { get; set; }

        /// <summary>
        /// the minimum number of files to be auto-checkedin and delivered from disk
        /// when the user performs a save operation.
        /// Only applicable when  nonAtomicCommit is <code>true</code>
        /// </summary>
        int NonAtomicCommitThreshold { get; set; }
    }
}
