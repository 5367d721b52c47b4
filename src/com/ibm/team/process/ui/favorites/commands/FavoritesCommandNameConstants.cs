namespace com.ibm.team.process.ui.favorites.commands
{
    /// <summary>
    /// Class listing FavoritesList ActionNames
    /// </summary>
    public class FavoritesCommandNameConstants
    {
        /// <summary>
        /// These strings are the names given to the routed commands; changing one changes the name
        /// the command is identified by.
        /// </summary>
        public const string ActionName_AddToFavorites = "AddToFavorites";

        public const string ActionName_RemoveFavorites = "RemoveFavoritesItem";

        public const string ActionName_NewFavoriteFolder = "NewFavoritesFolder";

        public const string ActionName_RenameFavoriteFolder = "RenameFavoritesFolder";

        public const string ActionName_RefreshFavorites = "RefreshFavorites";
    }
}
