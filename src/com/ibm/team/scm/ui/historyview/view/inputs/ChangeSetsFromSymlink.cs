/*
 * Builds history input for a symbolic link by converting it to a file item and passing that to the
 * file-based change-set input.
 */
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
	/// <summary>
	/// Symlink History input
	/// </summary>
    public class ChangeSetsFromSymlink : ChangeSetsFromFile
    {
        /// <param name="symlinkWrapper">Symlink</param>
        public ChangeSetsFromSymlink(SymbolicLinkItemWrapper symlinkWrapper)
            : base(symlinkWrapper.ConvertToFileItemWrapper())
        {
        }

        /// <summary>
        /// Takes an already converted file item and passes it on without conversion.
        /// </summary>
        public ChangeSetsFromSymlink(FileItemWrapper fileItemWrapper)
            : base(fileItemWrapper)
        {
        }
    }
}
