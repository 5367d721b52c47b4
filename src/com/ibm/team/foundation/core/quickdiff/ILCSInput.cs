namespace com.ibm.team.foundation.core.quickdiff
{
    /// <summary>
    /// A wrapper for an LCS comparison where certain routines to accelerate performance are optimized
    /// An ILCSInput contains two *sequences* of units that are to be compared one to the other
    /// *indexes after this point indicate the index of the sequence, so index 0..length1-1 is the first sequence while 0..length2-1 is the second (not in that order)
    /// Items are directly compared by order, not by length of the string (for example if comparing lines indexing 0..lenth1-1 should be the first sequence compared first to last
    /// </summary>
    public interface ILCSInput
    {
		/// <summary>
		/// The length of the first sequence of items to compare
		/// </summary>
		/// <returns>the length of the first sequence of items to compare</returns>
		int length1();

		/// <summary>
		/// The length of the second sequence of items to compare
		/// </summary>
		/// <returns>the length of the second sequence of items to compare</returns>
		int length2();

		/// <summary>
		/// Get the ith unit of the first sequence
		/// </summary>
		/// <param name="i">the ith unit of the first sequence</param>
		/// <returns></returns>
		ILCSComparisonUnit get1(int i);

		/// <summary>
		/// Get the ith unit of the second sequence
		/// </summary>
		/// <param name="i">the ith unit of the second sequence</param>
		/// <returns></returns>
		ILCSComparisonUnit get2(int i);

		/**
         * Compare unit1 to any other unit but not itself (i.e. don't call unit1.equals( otherUnit )
         * Instead, more specialized logic than the generic one in the LCS algorithm may be employed
         * BUT the behavior if unit1.sameText( unit2 ) is equals(unit1, unit2) MUST hold
         */
		/// <summary>
		/// Compare a unit in the first sequence to any other unit from either the first or second sequence
		/// </summary>
		/// <param name="e1">unit in the first sequence</param>
		/// <param name="e2">unit in the second sequence</param>
		/// <returns>if the units are the same</returns>
		bool match(ILCSComparisonUnit e1, ILCSComparisonUnit e2);

    }
}
