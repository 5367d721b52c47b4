/*
 * Two severities; a default-initialized ProblemType is Error, value 0.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.build.data
{
    public enum ProblemType 
    {
        Error,
        Warning
    }
}
