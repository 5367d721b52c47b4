namespace com.ibm.team.repository.service.transport.http
{
    //Specific data formats for the response payload
    public enum ResponseFormat
    {
        /// <summary>
        /// Names match the Accept values "text/json" and "text/plain".
        /// </summary>
        TEXT_JSON,
        TEXT_PLAIN,

        /// <summary>
        /// The name the login requests use for plain text.
        /// </summary>
        TEXT = TEXT_PLAIN,

        /// <summary>
        /// For requests whose reply body is not read (login steps); like TEXT_JSON, it asks for
        /// "text/json".
        /// </summary>
        XML
    }
}
