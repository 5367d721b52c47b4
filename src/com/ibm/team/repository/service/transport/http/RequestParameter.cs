/*
 * Holds one mutable name/value pair for a repository HTTP request. RepositoryHttpSession joins
 * these as name=value with "&" and URL-encodes only the value; nothing here validates either part.
 */
namespace com.ibm.team.repository.service.transport.http
{
    public class RequestParameter
    {
        private string paramName;

        private string paramValue;

        public RequestParameter(string name, string value)
        {
            this.paramName = name;
            this.paramValue = value;
        }

        public string Name
        {
            get
            {
                return this.paramName;
            }
            set
            {
                this.paramName = value;
            }
        }

        public string Value
        {
            get
            {
                return this.paramValue;
            }
            set
            {
                this.paramValue = value;
            }
        }
    }
}
