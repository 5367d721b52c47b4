/*
 * Single advise entry under an operation. Its repository URL is fixed at construction, while
 * severity and the descriptive text fields can be set afterwards without any checks.
 */
using System;

namespace com.ibm.team.foundation.core.data
{
    public class SubOperationData : AdviseData
    {
        private readonly string repoURL;

		public Severity Severity { get; set; }
		public string Message { get; set; }
        public string Problem { get; set; }
        public string Reason { get; set; }
        public string Action { get; set; }
        public string ID { get; set; }
        public string Data { get; set; }

        public SubOperationData(string repoURL)
        {
            this.repoURL = repoURL;
        }

        public override string RepositoryURL
        {
            get {
                return repoURL;
            }
        }
    }
}
