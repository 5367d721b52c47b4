using System.Linq;
using System.Xml.Linq;
using com.ibm.team.workitem.ui.utils.flowdocumentutils;
using Xunit;

namespace Tests.ArtifactsUi
{
    // The rich-text fields of the work item editor: their HTML is shown as a FlowDocument and the
    // edited document is saved back as HTML.
    public class RichTextConverterTests
    {
        private static readonly XNamespace P = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private static string Describe(XElement e)
        {
            string text = (string)e.Attribute("Text") ?? (string)e.Attribute("NavigateUri") ?? (string)e.Attribute("FontWeight")
                ?? (string)e.Attribute("MarkerStyle") ?? "";
            return e.Name.LocalName + (text.Length > 0 ? "(" + text + ")" : "")
                + (e.HasElements ? "[" + string.Join(" ", e.Elements().Select(Describe)) + "]" : "");
        }

        [Fact]
        public void HtmlBecomesParagraphsRunsLinksAndLists()
        {
            string xaml = HtmlToFlowDocumentConverter.ConvertHtmlToFlowDocumentString(
                "Fix  <b>this</b><br/>see <a href=\\\"https://h/wi/1\">1</a> <a href=\"rel\">no</a>"
                + "<script>x()</script><p>Steps:</p><ol><li>one<li>two &amp; <i>more</i></ol>");
            XElement doc = XElement.Parse(xaml);

            Assert.Equal(P + "FlowDocument", doc.Name);
            Assert.Equal(
                "FlowDocument[Paragraph[Run(Fix ) Span(Bold)[Run(this)] LineBreak Run(see ) Hyperlink(https://h/wi/1)[Run(1)] Run( ) Run(no)]"
                + " Paragraph[Run(Steps:)] List(Decimal)[ListItem[Paragraph[Run(one)]] ListItem[Paragraph[Run(two & ) Span[Run(more)]]]]]",
                Describe(doc));
        }

        [Fact]
        public void SavedDocumentBecomesHtml()
        {
            string saved = "<FlowDocument PagePadding=\"5,0,5,0\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">"
                + "<Paragraph><Run xml:lang=\"en-us\">a &lt; b </Run><Run FontWeight=\"Bold\">bold</Run><LineBreak />"
                + "<Hyperlink NavigateUri=\"https://h/x?a=1&amp;b=2\"><Run>link</Run></Hyperlink><Run Foreground=\"#FFFF0000\">red</Run></Paragraph>"
                + "<Paragraph><Run FontStyle=\"Italic\" TextDecorations=\"Underline\">next</Run></Paragraph>"
                + "<List MarkerStyle=\"Disc\"><ListItem><Paragraph><Run>item</Run></Paragraph></ListItem></List></FlowDocument>";

            Assert.Equal("a &lt; b <b>bold</b><br/><a href=\"https://h/x?a=1&amp;b=2\">link</a><span style=\"color:#FF0000\">red</span>"
                + "<br/><i><u>next</u></i><ul><li>item</li></ul>",
                HtmlFromXamlConverter.ConvertXamlToHtml(saved));
        }
    }
}
