using com.ibm.team.foundation.core.utils;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.core
{
    // The filter box of the build results list and the notification text filter match through
    // WildcardSearchUtil: * and ? are wildcards, every other character is literal.
    public class WildcardSearchUtilTests
    {
        [Fact]
        public void WildcardsMatchAnywhereAndOtherCharactersStayLiteral()
        {
            Assert.True(WildcardSearchUtil.IsMatch("nightly build 1.2", "build*2"));
            Assert.True(WildcardSearchUtil.IsMatch("v1.2", "v?.2"));
            Assert.False(WildcardSearchUtil.IsMatch("v1x2", "v1.2"));
            Assert.False(WildcardSearchUtil.IsMatch("(a)", "a+"));
            Assert.True(WildcardSearchUtil.IsMatch("Nightly", "night*", RegexOptions.IgnoreCase));
            Assert.False(WildcardSearchUtil.IsMatch("Nightly", "night*"));
        }
    }
}
