/*
 * Four kinds of JUnit tree node: component, contribution, test class and test case.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.build.data
{
    public enum JUnitTestItemType
    {
        JUNITTEST_COMPONENT,
        JUNITTEST_CONTRIBUTION,
        JUNITTEST_TESTCLASS,
        JUNITTEST_TESTCASE
    }
}
