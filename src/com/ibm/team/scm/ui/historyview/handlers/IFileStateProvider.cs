/*
 * Returns a file's state as a string for a given team repository, taking a progress monitor for
 * the lookup.
 */
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using System;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    public interface IFileStateProvider
    {
        String GetFileState(ITeamRepository rep, IProgressMonitor monitor);
    }
}
