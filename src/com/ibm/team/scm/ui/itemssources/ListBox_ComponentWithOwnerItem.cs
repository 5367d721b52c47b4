/*
 * Holds a component's id and name for a list box and appends the owner to the displayed name
 * whenever one is set.
 */
using System;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_ComponentWithOwnerItem
    {
        private String name;
        private readonly String componentId;

        const string COMPONENT_WITH_OWNER_FORMAT = "{0} {2}({1})";
        /// <summary>
        /// U+200E, the Unicode left-to-right mark; it is invisible but affects bidirectional
        /// ordering around the parenthesis.
        /// </summary>
        const char LRM = '\u200E';

        public ListBox_ComponentWithOwnerItem(String componentId, String componentName)
        {
            this.name = componentName;
            this.componentId = componentId;
        }

        public String Name
        {
            get
            {
                if (String.IsNullOrEmpty(Owner))
                {
                    return name;
                }
                return String.Format(COMPONENT_WITH_OWNER_FORMAT, name, Owner, LRM);
            }
        }

        public String Owner
        {
            get;
            set;
        }

        public String OwnerId
        {
            get;
            set;
        }

        public String Visibility
        {
            get;
            set;
        }

        public String ComponentId
        {
            get
            {
                return componentId;
            }
        }
    }
}
