using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Handles the displaying of custom menu w/ both custom and contributed items in a particular view.
    /// Extensions to this interface will contain the objects that will handle the context menu.
    /// The context menu handler will be based on the class name of the view component in which the view needs to be displayed.
    /// </summary>
    public interface IMenuItemProvider
    {

        /// <summary>
        /// Retrieves the contributed menus for a given view provider.
        /// </summary>
        com.ibm.team.foundation.ui.registry.ContributedMenuItem GetContributedMenuItem();
    }
}
