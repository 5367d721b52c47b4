/*
 * Shared string constants for sandbox file and directory names: one ignore-file name, two
 * directory prefixes and one client database file name.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public class SandboxConstants {
        /// <summary>
        /// Constants
        /// </summary>
        public const string JAZZIGNORE = ".jazzignore";   //$NON-NLS-1$
        public const string JAZZ_DIR_PREFIX = ".jazz"; //$NON-NLS-1$
        public const string METADATA_DIR_PREFIX = ".metadata"; //$NON-NLS-1$
        public const string CLIENTDB_XML = "clientdb.xml"; //$NON-NLS-1$
    }
}
