using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.favorites.commands;
using com.ibm.team.process.ui.favorites.handler;
using com.ibm.team.process.ui.favorites.resources;
using System.Windows.Controls;

namespace com.ibm.team.process.ui.favorites.menu
{
    /// <summary>
    /// Contributes an 'Add to Favorites' menu item to the registered set of context menus.
    /// </summary>
    public class AddToFavoritesContextMenu : MenuContribution
    {
        /// <summary>
        /// Registers and handles the 'Add to Favorites' menu item.
        /// </summary>
        /// <param name="element">wrapper object</param>
        /// <returns>menu items</returns>
        public override ContributedMenuItem CreateMenuItem(object element)
        {
            Wrapper wrapper = element as Wrapper;
            // Only wrappers that opt in with SupportsFavorites get the entry; a null return means
            // nothing is contributed for this element.
            if (wrapper != null && wrapper.SupportsFavorites)
            {
                // Create command handler
                AddToFavoritesHandler handler = new AddToFavoritesHandler(wrapper);
                // Create the menu contribution
                return new ContributedMenuItem()
                {
                    Command = FavoritesCommands.AddToFavoritesCommand,
                    Header = FavoritesResources.AddToFavoritesMenu,
                    CommandBindings = { handler.Binding },
                    MenuGroup = MenuGroup.IMPORT_EXPORT,
                    Relevance = 3,

                    IsEnabled = true
                };
            }

            // Returning null tells the registry to add no item for this element.
            return null;
        }
    }
}
