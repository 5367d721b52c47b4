/*
 * Chooses the WPF template for each node of the comments tree by the node's runtime type. It looks
 * the template up as a resource from the container element, so the named templates must be
 * reachable from there.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public class CommentsTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                if (item is CommentHeaderItem)
                {
                    return ((FrameworkElement)container).TryFindResource("CommentHeaderViewTemplate") as HierarchicalDataTemplate;
                }
                else if (item is CommentContentItem)
                {
                    return ((FrameworkElement)container).TryFindResource("CommentContentViewTemplate") as HierarchicalDataTemplate;
                }
            }

            // Null items and any other item type get no template here, which leaves WPF to its
            // default display.
            return null;
        }
    }
}
