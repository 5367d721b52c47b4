namespace com.ibm.team.foundation.core.quickdiff
{
    /// <summary>
    /// An item to be compared by an LCS-like comparison algorithm
    /// </summary>
    public interface ILCSComparisonUnit
    {
        /// <summary>
        /// Compare this unit to another unit for total equality
        /// </summary>
        /// <param name="e">the unit to compare equality with</param>
        /// <returns>weather the two unit are equal</returns>
        bool sameText(ILCSComparisonUnit e);
    }
}
