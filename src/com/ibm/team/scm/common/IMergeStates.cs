namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Exposes the after state of a merged file and its before states, which are the two inputs
    /// plus their common ancestor.
    /// </summary>
    public interface IMergeStates
    {
        /// <summary>
        /// Get the merged result of the file
        /// </summary>
        /// <returns> the merged result </returns>
        string GetAfterState();


        /// <summary>
        /// Get the beforeStates of the merged file
        /// These states represent the state of the two files+ancestor prior to the merge
        /// </summary>
        /// <returns> the list of before states. </returns>
        string[] GetBeforeStates();
    }
}
