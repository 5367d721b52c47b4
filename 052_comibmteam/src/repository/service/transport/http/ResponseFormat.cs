namespace com.ibm.team.repository.service.transport.http
{
    //Specific data formats for the response payload
    public enum ResponseFormat
    {
        /// <summary>
        /// Names match the Accept values "text/json" and "text/plain".
        /// </summary>
        TEXT_JSON,
        TEXT_PLAIN
    }
}
