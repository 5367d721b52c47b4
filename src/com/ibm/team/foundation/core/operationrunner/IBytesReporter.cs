/*
 * Takes a byte array and returns a Boolean, handing back an exception through an out parameter.
 */
using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    public interface IBytesReporter
    {
        Boolean ReportBytes(byte[] bytes, out System.Exception exp);
    }
}
