namespace com.ibm.team.process.common
{
    /// <summary>
    /// The explicit values keep the numbers stable if members are reordered. ALL_FIELDS matches any
    /// field.
    /// </summary>
    public enum ContributorSearchField { 
        NAME = 0, 
        USER_ID = 1, 
        EMAIL_ID = 2, 
        ALL_FIELDS = 3 
    }
}
