/*
 * Five kinds of compile tree node: component, contribution, package, source and problem.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.build.data
{
    public enum CompileTreeViewItemType
    {
        COMPILE_COMPONENT,
        COMPILE_CONTRIBUTION,
        COMPILE_PACKAGE,
        COMPILE_SOURCE,
        COMPILE_PROBLEM
    }
}
