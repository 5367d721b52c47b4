/*
 * Ties the Baseline Properties command to a handler built around the selected baseline, so the
 * menu entry acts on that one baseline.
 */
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.handlers;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>
    /// Adds a Baseline Properties entry, but only when the element is a baseline wrapper. Returning
    /// null contributes nothing.
    /// </summary>
    public class BaselinePropertiesMenuContribution : MenuContribution
    {
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            // The as-cast yields null for a null element and for any other element type, so the
            // single check below covers both cases.
            BaselineWrapper baselineWrap = element as BaselineWrapper;
            if (baselineWrap == null)
            {
                return null;
            }
            // Each call creates a new handler, so the command binding always acts on the baseline
            // passed in this call.
            BaselinePropertiesHandler propertiesHandler = new BaselinePropertiesHandler(baselineWrap);
            return new ContributedMenuItem
            {
                Command = commands.SCMUILibraryCommands.BaselineProperties,
                Header = SCMUILibraryResources.BaselineProperties_Menu,
                Icon = SCMImageCollection.GetImage("baseline_obj.gif"),
                CommandBindings = { propertiesHandler.Binding },
                MenuGroup = MenuGroup.PROPERTIES
            };
        }
    }
}
