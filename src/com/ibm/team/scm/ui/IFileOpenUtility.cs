namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Opens files in the appropriate editor.
    /// </summary>
    public interface IFileOpenUtility
    {
        /// <summary>
        /// Opens the file at the given path.
        /// </summary>
        /// <param name="path">Path of the file to open</param>
        /// <param name="special">Whether the file is opened in the special way</param>
        void OpenFile(string path, bool special = false);
    }
}
