/*
 * Covers two parts of the work item UI. The quick edit dialog fetches owner values from a
 * connected repository, and its editor context reports an edited description among its modified
 * attributes. A query result row keeps a custom attribute only when it has a value.
 */
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.client.operations;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.explorer.attributes;
using Tests.clients;
using Tests.core;
using Xunit;

namespace Tests.workitemui
{
    // The quick edit dialog's owner list: the values the repository offers for the owner of a
    // work item of the chosen type.
    [Collection(RepositoryClientCollection.Name)]
    public class QuickEditOwnersTests : ClientTestBase
    {
        public QuickEditOwnersTests()
        {
            // Connects before each test, so the fetch below has a project area to open.
            Connect();
        }

        [Fact]
        public void FetchesTheOwnersTheRepositoryOffers()
        {
            FetchOwnersOperation operation = new FetchOwnersOperation(OpenProjectArea(), "defect", null, null);

            UIItemDTO[] owners = operation.FetchOwnerValues(new NullProgressMonitor());

            // Both project members are offered; labels are sorted so the order returned does not
            // matter.
            Assert.Equal(new[] { "Alice Arden", "Bob Bryce" }, owners.Select(o => o.Label).OrderBy(l => l).ToArray());
            Assert.Contains(owners, o => o.Id == AliceItemId);
        }

        [Fact]
        public void SavesAnEditedDescription()
        {
            // The context has only an item id; nothing is loaded, so only the edited field counts
            // as modified.
            LightweightWorkItemEditorContext context = new LightweightWorkItemEditorContext("_item", null);
            context.Description = new ContentDTO { Content = "New text" };

            Assert.Equal("New text", context.GetModifiedAttributeStringValues()["description"]);
        }
    }

    // A work item row of the query results: the custom attribute values it keeps.
    public class WorkItemListViewItemTests
    {
        [Fact]
        public void IgnoresANumberAttributeWithNoValueAndKeepsOneWithAValue()
        {
            WorkItemListViewItem item = new WorkItemListViewItem();

            // An integer attribute with an empty value is not kept.
            item.UpdateCustomAttributes(new AttributeValue(new Attribute("count", "integer"), "", null), null);
            // An empty boolean attribute is dropped as well.
            item.UpdateCustomAttributes(new AttributeValue(new Attribute("done", "boolean"), "", null), null);
            item.UpdateCustomAttributes(new AttributeValue(new Attribute("size", "integer"), "7", null), null);

            Assert.False(item.IsCustomAttribute("count"));
            Assert.False(item.IsCustomAttribute("done"));
            // The text "7" of an integer attribute is stored as the number 7.
            Assert.Equal(7, item.CustomAttributes["size"]);
        }
    }
}
