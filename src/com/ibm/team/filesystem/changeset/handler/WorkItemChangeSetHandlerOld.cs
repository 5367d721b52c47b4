/*
 * Declares an empty class whose only member is a parameterless constructor; it holds no state and
 * performs no work.
 */
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.wrappers;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.changeset.handler
{
    class WorkItemChangeSetHandlerOld
    {
        /// <summary>
        /// The constructor does nothing, so creating an instance has no side effects.
        /// </summary>
        public WorkItemChangeSetHandlerOld()
        {
        }
    }
}
