/*
 * Chooses the tree template for the query picker: every item, whatever its type, gets the
 * QueryPickerDataTemplate resource found from the container, or null when that lookup finds none.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core;

namespace com.ibm.team.workitem.ui.usercontrols
{
    public class QueryItemTemplateSelector : DataTemplateSelector
    { 
        public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            
            HierarchicalDataTemplate template = ((FrameworkElement)container).TryFindResource("QueryPickerDataTemplate") as HierarchicalDataTemplate;
            return template;
        }
    }
}
