/*
 * Holds the WPF XAML namespace and the element names, property names and a few property values
 * used to write or read FlowDocument markup as text. The class has only fields and constants and
 * no methods. Names of elements such as Paragraph, List or Table are kept next to the names of
 * their properties and next to values like "Bold" or "Decimal", so callers compose markup from
 * these strings.
 */
using System;
using System.Windows;
using System.Windows.Documents;

namespace com.ibm.team.workitem.ui.utils.flowdocumentutils
{
    public class FlowDocumentUtil
    {
        #region Flow Document XAML elements

        /// <summary>
        /// This is a static field rather than a const, so it is read at run time and cannot appear
        /// where a constant is required, such as a switch case or an attribute argument.
        /// </summary>
        public static string FlowDocumentNamespace = @"http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        public const string FlowDocumentType = "FlowDocument";

        public const string RunDocument = "Run";

        public const string SpanDocument = "Span";

        public const string HyperlinkDocument = "Hyperlink";

        /// <summary>
        /// NavigateUri and TargetName are properties of the Hyperlink element named above.
        /// </summary>
        public const string HyperLinkNavigateUri = "NavigateUri";

        public const string HyperlinkTargetName = "TargetName";

        public const string SectionDocument = "Section";

        public const string FlowDocumentLineBreak = "LineBreak";

        public const string FlowDocumentParagraph = "Paragraph";

        public const string FlowDocumentFontFamily = "FontFamily";

        public const string FlowDocumentFontSize = "FontSize";

        /// <summary>
        /// A FontSize value in points. XAML converts pt at 96/72 units per point, so 18pt becomes
        /// 24 device-independent units.
        /// </summary>
        public const string FlowDocumentLargeFontSize = "18pt";

        public const string FlowDocumentFontWeight = "FontWeight";

        /// <summary>
        /// A value for FontWeight, just as Underline and Strikethrough below are values for
        /// TextDecorations.
        /// </summary>
        public const string FlowDocumentBoldFontWeight = "Bold";

        public const string FlowDocumentFontStyle = "FontStyle";

        public const string FlowDocumentForeground = "Foreground";

        public const string FlowDocumentBackground = "Background";

        public const string FlowDocumentTextDecorations = "TextDecorations";

        public const string FlowDocumentUnderlineTextDecoration = "Underline";

        public const string FlowDocumentStrikethroughTextDecoration = "Strikethrough";

        public const string FlowDocumentTextIndent = "TextIndent";

        public const string FlowDocumentTextAlignment = "TextAlignment";

        public const string FlowDocumentList = "List";

        /// <summary>
        /// Decimal and Disc are values for the List element's MarkerStyle property; they give
        /// numbered and bulleted lists.
        /// </summary>
        public const string FlowDocumentListMarkerStyle = "MarkerStyle";

        public const string FlowDocumentListMarkerStyleDecimal = "Decimal";

        public const string FlowDocumentListMarkerStyleDisc = "Disc";

        public const string FlowDocumentListItem = "ListItem";

        public const string FlowDocumentWidth = "Width";

        /// <summary>
        /// A named brush value, usable for Foreground, Background or a table cell's BorderBrush.
        /// </summary>
        public const string FlowDocumentBrushesBlack = "Black";

        /// <summary>
        /// In FlowDocument markup a Table holds TableRowGroup elements, which hold TableRow
        /// elements, which hold TableCell elements. TableColumn entries sit in the table's Columns
        /// collection.
        /// </summary>
        public const string FlowDocumentTable = "Table";

        public const string FlowDocumentTableColumn = "TableColumn";

        public const string FlowDocumentTableRowGroup = "TableRowGroup";

        public const string FlowDocumentTableRow = "TableRow";

        public const string FlowDocumentTableCell = "TableCell";

        public const string FlowDocumentTableCellBorderThickness = "BorderThickness";

        public const string FlowDocumentTableCellBorderBrush = "BorderBrush";

        /// <summary>
        /// ColumnSpan and RowSpan are TableCell properties that say how many columns or rows the
        /// cell covers.
        /// </summary>
        public const string FlowDocumentTableCellColumnSpan = "ColumnSpan";

        public const string FlowDocumentTableCellRowSpan = "RowSpan";

        #endregion

    }
}
