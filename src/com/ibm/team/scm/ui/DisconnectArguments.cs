/*
 * Holds the arguments for a disconnect: a sandbox path, whether a solution is included, and a list
 * of share roots. The class has no behaviour of its own.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui
{
    public class DisconnectArguments
    {
        public string Sandbox { get; set; }
        public bool IncludesSolution { get; set; }
        public IList<string> ShareRoots { get; set; }
    }
}
