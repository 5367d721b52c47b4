/*
 * Carry the inputs of a move: sandbox, destination folder, and for each item its old and new full
 * names.
 */
namespace com.ibm.team.filesystem.ui.util
{
    public class MoveFileParams
    {
        public string Sandbox { get; set; }

        public MoveFileInfo[] MoveFileInfo { get; set; }

        public string DestinationFolder { get; set; }
    }

    public class MoveFileInfo
    {
        public string OldFileOrFlderFullName { get; set; }
        public string NewFileOrFolderFullName { get; set; }
    }
}
