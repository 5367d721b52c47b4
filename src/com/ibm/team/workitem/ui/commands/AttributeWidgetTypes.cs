/*
 * Empty class: only a public no-argument constructor, no fields or members.
 */
using System.Windows;

namespace com.ibm.team.workitem.ui.commands
{
    public class AttributeWidgetTypes
    {
        #region Constructor
        public AttributeWidgetTypes()
        { 
        }

        #endregion 
    }
}
