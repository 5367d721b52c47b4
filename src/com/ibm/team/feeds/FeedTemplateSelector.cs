/*
 * Picks the WPF data template for a feed entry from its news item type. Component changes get
 * TitleDataTemplate, work item comment actions get SummaryDataTemplate, and everything else gets
 * DefaultDataTemplate. The three templates are plain properties that whoever creates the selector
 * must set.
 */
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.feeds.impl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.model;

namespace com.ibm.team.feeds
{
    public class FeedTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is NewsItemWrapper)
            {
                NewsItemWrapper wrapper = ((NewsItemWrapper)item);
                if (wrapper.ItemType == NewsItemType.COMPONENT_CHANGE)
                {
                    return TitleDataTemplate;
                }
                else if (wrapper.ItemType == NewsItemType.WORKITEM_ACTION_COMMENT)
                {
                    return SummaryDataTemplate;
                }
            }

            // Reached for null items, items that are not NewsItemWrapper, and wrappers of any
            // other news item type.
            return DefaultDataTemplate;
        }

        public System.Windows.DataTemplate TitleDataTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate SummaryDataTemplate
        {
            get;
            set;
        }

        public System.Windows.DataTemplate DefaultDataTemplate
        {
            get;
            set;
        }
    }
}
