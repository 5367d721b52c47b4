namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// One section of the details of a CoreException: a heading and its text.
    /// </summary>
    public class ExceptionDetail
    {
        public ExceptionDetail(string header, string description)
        {
            this.Header = header;
            this.Description = description;
        }

        public string Header { get; private set; }

        public string Description { get; private set; }
    }
}
