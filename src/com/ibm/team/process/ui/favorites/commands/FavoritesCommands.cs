using System.Windows.Input;
using com.ibm.team.process.ui.favorites.resources;

namespace com.ibm.team.process.ui.favorites.commands
{
    /// <summary>
    /// Maintains the Common Routed UI Commands used in Favorite view
    /// </summary>
    public class FavoritesCommands
    {
        /// <summary>
        /// AddToFavoritesCommand Defination
        /// </summary>
        public static RoutedUICommand AddToFavoritesCommand = 
                    new RoutedUICommand(FavoritesResources.AddToFavoritesMenu,
                                        FavoritesCommandNameConstants.ActionName_AddToFavorites,
                                        typeof(FavoritesCommands));

        /// <summary>
        /// RefreshFavoritesCommand Defination
        /// </summary>
        public static RoutedUICommand RefreshFavoritesCommand = 
                    new RoutedUICommand(FavoritesResources.RefreshMenu,
                                        FavoritesCommandNameConstants.ActionName_RefreshFavorites,
                                        typeof(FavoritesCommands));

        /// <summary>
        /// NewFavoritesFolderCommand Defination
        /// </summary>
        public static RoutedUICommand NewFavoritesFolderCommand = 
                    new RoutedUICommand(FavoritesResources.NewFolderName,
                                        FavoritesCommandNameConstants.ActionName_NewFavoriteFolder,
                                        typeof(FavoritesCommands));

        /// <summary>
        /// RemoveFavoritesItemCommand Defination
        /// </summary>
        public static ICommand RemoveFavoritesItemCommand = 
                    new RoutedUICommand(FavoritesResources.RemoveFromFavoritesMenu, 
                                        FavoritesCommandNameConstants.ActionName_RemoveFavorites,
                                        typeof(FavoritesCommands));

        /// <summary>
        /// RenameFavoritesFolderCommand Defination
        /// </summary>
        public static ICommand RenameFavoritesFolderCommand =
                    new RoutedUICommand(FavoritesResources.RemoveFromFavoritesMenu,
                                        FavoritesCommandNameConstants.ActionName_RenameFavoriteFolder,
                                        typeof(FavoritesCommands));
    }
}
