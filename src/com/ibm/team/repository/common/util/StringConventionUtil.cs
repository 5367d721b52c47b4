namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Checks on strings entered by users.
    /// </summary>
    public static class StringConventionUtil
    {
        /// <summary>
        /// True when the string is null or holds nothing but white space.
        /// </summary>
        public static bool IsTrimmedNullOrEmpty(string value)
        {
            return value == null || value.Trim().Length == 0;
        }
    }
}
