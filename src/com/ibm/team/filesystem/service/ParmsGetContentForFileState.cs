/*
 * Carries a file's item and state identifiers plus two line-delimiter settings, each of which
 * defaults to CRLF.
 */
namespace com.ibm.team.filesystem.service.@internal.rest
{
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.foundation.dtos;

    public class ParmsGetContentForFileState : IParameterWrapper
    {
        public string itemId;
        public string stateId;
        public string platformLineDelimiter = "CRLF";
        public string lineDelimiter = "CRLF";               // CRLF|CR|LF
    }
}
