/*
 * Bundles the project area, the query and the UI dispatcher that a query event concerns. The first
 * three are fixed at construction, while IsSaveCopy can be set by any holder afterwards.
 */
using com.ibm.team.process.common;
using com.ibm.team.workitem.query.rest.dto;
using System.Windows.Threading;

namespace com.ibm.team.workitem.ui.events
{
    public class QueryChangeEventArgs
    {
        public ProjectAreaWorkingCopy ProjectArea { get; private set; }
        public QueryDTO Query { get; private set; }
        public Dispatcher Dispatcher { get; private set; }
        public bool IsSaveCopy { get; set; }

        public QueryChangeEventArgs(ProjectAreaWorkingCopy projectArea, QueryDTO query, Dispatcher dispatcher)
        {
            this.ProjectArea = projectArea;
            this.Query = query;
            this.Dispatcher = dispatcher;
        }
    }
}
