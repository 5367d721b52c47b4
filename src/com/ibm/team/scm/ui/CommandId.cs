using System;

namespace com.ibm.team.scm.ui
{

    /// <summary>
    /// Command identifiers used by the package.
    /// </summary>
    public static class CommandId
    {
        //Guids are specified in ctc file

        /*
		 * commnds are defined here.  The ctc file can set these, but will overwrite these position,
		 * so be sure to keep this definition the same as what is in the ctc file when updating.
		 */
        public const Int32 icmdAddToSourceControl = 0x0100;
        /// <summary>
        /// These values have to match the command table definitions, because the table overwrites
        /// them; change both together.
        /// </summary>
        public const Int32 icmdDisconnectFromJazz = 0x0101;
        public const Int32 icmdDeliver = 0x0102;
        public const Int32 icmdCheckin = 0x0103;
        public const Int32 icmdAccept = 0x0104;
        public const Int32 icmdUndo = 0x0105;

        public const Int32 icmdEachOther = 0x0106;
        public const Int32 icmdLocalHistory = 0x0107;
        public const Int32 icmdRemoteFile = 0x0108;
        public const Int32 icmdPrevious = 0x0109;
        /// <summary>
        /// Values jump from 0x0109 to 0x0110 because these are hex, so 0x010A through 0x010F are
        /// unused here.
        /// </summary>
        public const Int32 icmdIgnore = 0x0110;
        public const Int32 icmdUnIgnore = 0x0111;
        public const Int32 icmdMoveInRepository = 0x0122;
        public const Int32 icmdLock = 0x0123;
        public const Int32 icmdUnlock = 0x0124;
        public const Int32 icmdRefresh = 0x0125;
        public const Int32 icmdAnnotate = 0x0127;
        public const Int32 icmdProperties = 0x0128;

        /// <summary>
        /// 0x130 is the same number as 0x0130; the leading zero makes no difference.
        /// </summary>
        public const Int32 icmdCheckinAll = 0x130;

        //MoveResource
        public const Int32 cmdidMoveResource = 0x133;
        /// <summary>
        /// 0x135 is also used by icmdSearchBaselines; both names resolve to the same id, so only
        /// the table decides which command it means.
        /// </summary>
        public const Int32 icmdOpenRelatedArtifacts = 0x134;
        public const Int32 icmdAddRelatedArtifacts = 0x135;
        public const Int32 icmdRemoveRelatedArtifacts = 0x136;
        /// <summary>
        /// The UInt32 ids fall between the Int32 command ids in the same numeric range, so a new id
        /// must be checked against both types.
        /// </summary>
        public const UInt32 cmdidFilesystemClientPCToolWin = 0x112;

        //Menu for search
        public const UInt32 cmdidJazzSearch = 0x113;

        public const Int32 imnuFileSourceControlMenu = 0x200;
        public const Int32 imnuJazzSearchMenu = 0x210;
        public const Int32 icmdSearchChangeSets = 0x114;
        public const Int32 icmdSearchComponents = 0x115;
        public const Int32 icmdSearchWorksapceStream = 0x116;
        public const Int32 icmdSearchSnapshots = 0x121;
        public const Int32 icmdSearchLocks = 0x126;
        public const Int32 icmdLocateChangeSets = 0x132;
        public const Int32 icmdSearchBaselines = 0x135;
        public const Int32 icmdSearchFiles = 0x138;
        
        //History View
        public const UInt32 cmdidHistoryView = 0x117;
        public const Int32 icmdShowHistory = 0x118;

        //Changes View
        public const UInt32 cmdidChangesExplorerCommand = 0x119;
        public const UInt32 cmdidChangeSummaryCommand = 0x131;

        // File Browser view
        public const Int32 icmdFileBrowser = 0x120;

        // Sandbox Viewer View
        public const UInt32 cmdidSandboxToolWindow = 0x129;

        /// <summary>
        /// Icon index stored with the command ids, placed away from the 0x01xx command range and
        /// the 0x02xx menu range.
        /// </summary>
        public const Int32 iiconProductIcon = 0x0190;
    }
}
