/*
 * Holds one public static string, NO_CFA, in an otherwise empty class.
 */
namespace com.ibm.team.filesystem.common
{
    public class FileSystemConstants
    {
        public FileSystemConstants() { }
        public static string NO_CFA = "_no_cfa";
    }
}
