/*
 * Gathers the text decorations that apply at the start of a WPF text range. CollectPropertyValue
 * climbs from the range's start element through its TextElement parents and adds each level's
 * decorations. It uses ContainsTextDecoration to stop early once both underline and strikethrough
 * have been found.
 */
namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System.Linq;
    using System.Management.Instrumentation;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    public static class TextDecorationExtensions
    {
        public static bool ContainsTextDecoration(this TextDecorationCollection decorations, TextDecorationCollection value)
        {
            foreach (var decoration in decorations)
            {
                // Only Location is compared, and only against the first entry of value, so value
                // must not be empty.
                if (decoration.Location == value.First().Location)
                {
                    return true;
                }
            }

            return false;
        }

        public static TextDecorationCollection CollectPropertyValue(this TextRange textRange, DependencyProperty formattingProperty)
        {
            var decorations = new TextDecorationCollection();
            // GetPropertyValue returns UnsetValue when the value varies across the range, and an
            // empty collection is returned then.
            if (textRange.GetPropertyValue(formattingProperty) != DependencyProperty.UnsetValue)
            {
                // Navigate through the parent chain collecting from each level and terminating at the "first" value found.
                for (DependencyObject element = textRange.Start.Parent as TextElement; element != null; element = element is TextElement ? ((TextElement)element).Parent : null)
                {
                    // A parent that is not a TextElement is still read once, and then the walk
                    // ends.
                    var elementValue = element.GetValue(formattingProperty) as TextDecorationCollection;
                    if (elementValue != null)
                    {
                        decorations.Add(elementValue);
                    }

                    // Once both kinds are present, higher levels cannot add a new kind.
                    if (decorations.ContainsTextDecoration(TextDecorations.Underline) && decorations.ContainsTextDecoration(TextDecorations.Strikethrough))
                    {
                        break;
                    }
                }
            }

            return decorations;
        }
    }
}
