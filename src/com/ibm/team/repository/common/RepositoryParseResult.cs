namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Outcome of RepositoryUtils.ParseRepositoryURI. The callers name the outcomes in different
    /// words, so each outcome has one value and several names.
    /// </summary>
    public enum RepositoryParseResult
    {
        /// <summary>
        /// An absolute http or https URI with a valid host.
        /// </summary>
        REPOSITORY_PARSE_RESULT_SUCCESS = 0,
        VALID = REPOSITORY_PARSE_RESULT_SUCCESS,
        successful = REPOSITORY_PARSE_RESULT_SUCCESS,

        /// <summary>
        /// Not an absolute http or https URI.
        /// </summary>
        REPOSITORY_PARSE_RESULT_INVALID_URI = 1,
        INVALID = REPOSITORY_PARSE_RESULT_INVALID_URI,
        successfulWithoutHostname = REPOSITORY_PARSE_RESULT_INVALID_URI,

        /// <summary>
        /// A URI whose host name is not valid.
        /// </summary>
        REPOSITORY_PARSE_RESULT_INVALID_HOST_PART = 2,
        HOST_INVALID = REPOSITORY_PARSE_RESULT_INVALID_HOST_PART,
        successfulWithoutPort = REPOSITORY_PARSE_RESULT_INVALID_HOST_PART,
    }
}
