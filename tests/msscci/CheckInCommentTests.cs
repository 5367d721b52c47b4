using com.ibm.team.msscci.@internal;
using Xunit;
using MsscciUtil = com.ibm.team.msscci.util.MsscciUtil;

namespace Tests.msscci
{
    // SccCheckin links the new change sets to the work item that the comment starts with
    // ("<id>;<comment>"), else to the one remembered in the session, and cuts the id from the
    // comment the change sets get. (JazzScmScciImpl itself can't be loaded under Mono: its type
    // initializer installs the MSSCCI UI provider, whose interface names WPF types.)
    public class CheckInCommentTests
    {
        [Fact]
        public void TakesTheWorkItemFromTheCommentElseFromTheSession()
        {
            SessionDataCache session = new SessionDataCache { WorkitemItemId = "_remembered" };
            string itemId, id;

            MsscciUtil.GetWorkItemToAssociate("\"42; Fixes the build\"", "https://repo/", out itemId, out id, session);
            Assert.Equal("42", id);
            Assert.Null(itemId);
            Assert.Equal(" Fixes the build", MsscciUtil.GetCommentFromCommentStr("\"42; Fixes the build\""));

            MsscciUtil.GetWorkItemToAssociate("Build; fixed", "https://repo/", out itemId, out id, session);
            Assert.Null(id);
            Assert.Equal("_remembered", itemId);
            Assert.Equal("Build; fixed", MsscciUtil.GetCommentFromCommentStr("Build; fixed"));
        }
    }
}
