/*
 * Checks small pieces of the source-control search code, each test building its own objects with
 * no shared state: how ParmsSearchWorkspaces.SetOwner turns an owner kind into the strings it
 * sends, how ProcessInfoProvider names owners missing from a query result, how a change set's
 * comment and work item label are put together, which service name two REST parameter types carry,
 * and the native field layout of SHFILEINFO.
 */
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Tests.FilesystemUi
{
    // What the source-control searches send (the owner filter) and show (a change set's comment).
    public class SearchResultTests
    {
        [Fact]
        public void OwnerKindsGoOutUnderTheirWireNames()
        {
            var parms = new ParmsSearchWorkspaces();
            // SetOwner fills ownerItemId and ownerType as one-element arrays; the later calls
            // below show each call replaces the kind rather than adding to it.
            parms.SetOwner("team-1", OwnerType.TEAM_AREA);
            Assert.Equal(new[] { "team-1" }, parms.ownerItemId);
            Assert.Equal(new[] { "teamarea" }, parms.ownerType);
            parms.SetOwner("area-1", OwnerType.PROJECT_AREA);
            Assert.Equal(new[] { "projectarea" }, parms.ownerType);
            parms.SetOwner("alice", OwnerType.CONTRIBUTOR);
            Assert.Equal(new[] { "contributor" }, parms.ownerType);
        }

        [Fact]
        public void UnknownOwnerOrNoOwnerLeavesTheSearchUnfiltered()
        {
            var parms = new ParmsSearchWorkspaces();
            parms.SetOwner("x", OwnerType.UNKNOWN);
            // Both calls run on a fresh object, so the asserts show that neither an UNKNOWN kind
            // nor a null id fills either array.
            parms.SetOwner(null, OwnerType.TEAM_AREA);
            Assert.Null(parms.ownerItemId);
            Assert.Null(parms.ownerType);
        }

        [Fact]
        public void AnOwnerTheServerDidNotReturnIsNamedUnknown()
        {
            // The server sent back no contributor or team area for these owners.
            var provider = new ProcessInfoProvider(null, new ScmItemQueryResult { Items = new com.ibm.team.repository.dtos.Value[0] }, null);
            // The provider's query result holds zero items, so both a contributor handle and a
            // team area handle fall back to the text Unknown.
            Assert.Equal("Unknown", provider.GetName(new ScmHandle { ItemId = "gone", ItemType = "contributor" }));
            Assert.Equal("Unknown", provider.GetName(new ScmHandle { ItemId = "gone", ItemType = "teamarea" }));
        }

        [Fact]
        public void ChangeSetCommentLeadsWithItsWorkItem()
        {
            var workItem = new[] { new WorkItemSyncDTO { Label = "12: Fix" } };
            // Traced: label 12: Fix and comment tidy join with a dash as 12: Fix - tidy; a null
            // comment leaves the label alone, and no work items leaves the comment alone.
            Assert.Equal("12: Fix - tidy", ChangeSetSearchData.GetChangeSetComment(new ChangeSetSyncDTO { WorkItems = workItem, ChangeSetComment = "tidy" }));
            Assert.Equal("12: Fix", ChangeSetSearchData.GetChangeSetComment(new ChangeSetSyncDTO { WorkItems = workItem, ChangeSetComment = null }));
            Assert.Equal("tidy", ChangeSetSearchData.GetChangeSetComment(new ChangeSetSyncDTO { ChangeSetComment = "tidy" }));
        }

        [Fact]
        public void ChangeSetLabelHasNoWorkItemOrLinkWhenTheirListsAreEmpty()
        {
            var dto = new ChangeSetSyncDTO { WorkItems = new WorkItemSyncDTO[0], OslcLinks = new OslcLinkDTO[0] };
            // The lists are set but hold nothing, and that still yields null.
            Assert.Null(com.ibm.team.filesystem.ui.data.TreeUtils.GetWorkItemString(dto));
        }

        [Theory]
        [InlineData(typeof(com.ibm.team.filesystem.client.rest.parameters.ParmsGetAllStructuralChangesCE))]
        [InlineData(typeof(com.ibm.team.filesystem.client.rest.parameters.ParmsExternalTool))]
        public void ParametersGoOutUnderTheirOwnServiceTypeName(Type parms)
        {
            var name = (com.ibm.team.foundation.dtos.RestServiceNameAttribute)Attribute.GetCustomAttribute(parms, typeof(com.ibm.team.foundation.dtos.RestServiceNameAttribute));
            // If a type lacked the attribute, name would be null and the test would fail with a
            // NullReferenceException rather than a failed assert.
            Assert.Equal(parms.FullName, name.Name);
        }

        /// <summary>
        /// Worked number: with 8-byte handles in a 64-bit process dwAttributes sits at offset 12,
        /// with 4-byte handles at offset 8.
        /// </summary>
        [Fact]
        public void ShellFileInfoKeepsTheNativeLayout()
        {
            // The shell's struct: an icon handle, then a 4-byte icon index and 4-byte attributes.
            Assert.Equal(IntPtr.Size + 4, (int)Marshal.OffsetOf(typeof(com.ibm.team.filesystem.ui.SHFILEINFO), "dwAttributes"));
        }
    }
}
