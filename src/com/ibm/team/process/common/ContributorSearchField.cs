namespace com.ibm.team.process.common
{
    /// <summary>
    /// The explicit values keep the numbers stable if members are reordered. ALL_FIELDS matches any
    /// field; NAME_AND_USER_ID matches the name or the user id.
    /// </summary>
    public enum ContributorSearchField { 
        NAME = 0, 
        USER_ID = 1, 
        EMAIL_ID = 2, 
        ALL_FIELDS = 3,
        NAME_AND_USER_ID = 4
    }
}
