/*
 * Distinguishes the two kinds of favorites node: folders and objects.
 */
namespace com.ibm.team.process.ui.favorites.persistence
{
    public enum FavNodeType
    {
        FOLDER,
        OBJECT
    }
}
