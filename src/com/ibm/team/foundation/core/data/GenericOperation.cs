/*
 * Concrete operation advise whose repository URL, severity and title are fixed at construction and
 * read-only afterwards. Sub-operation advises come from OperationData and can still be added or
 * cleared after creation.
 */
namespace com.ibm.team.foundation.core.data
{
    public class GenericOperation : OperationData
    {
        private readonly string repoURL;
        private readonly Severity severity;
        private readonly string operationTitle;

        public GenericOperation(string repoURL, Severity severity, string operationTitle)
        {
            this.repoURL = repoURL;
            this.severity = severity;
            this.operationTitle = operationTitle;
        }
        public override string RepositoryURL
        {
            get { return repoURL; }
        }

        public override Severity Severity
        {
            get { return severity; }
        }

        public override string OperationTitle
        {
            get { return operationTitle; }
        }
    }
}
