namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// This file is ported from Microsoft sccstat.h
    /// Some enumerations are changed or added for RTC specialization.
    /// The code is still compatible with Microsoft sccstat.h.
    /// Any file status sending from Scc interaction client can be recognized by pipe client
    /// in metadata server.
    /// </summary>
    public class SccStatus
    {
        /// <summary>
        /// Every value except INVALID is a distinct bit and can be combined with bitwise OR, for
        /// example CONTROLLED | CHECKEDOUT | MODIFIED = 2051. INVALID is -1, which has all bits
        /// set, so compare it for equality and never test it as a flag.
        /// </summary>
        public const int SCC_STATUS_INVALID = -1;	// status unknown or error occurred
        public const int SCC_STATUS_NOTCONTROLLED = 0;   // file is not part of project and not controlled
        public const int SCC_STATUS_CONTROLLED = 1;	// file is part of project
        public const int SCC_STATUS_CHECKEDOUT = 2;	// file is checked out in the project
        public const int SCC_STATUS_OUTOTHER = 4;	// someone else has file checked out
        public const int SCC_STATUS_OUTEXCLUSIVE = 8;	// You, and only you, have file exclusively checked out
        public const int SCC_STATUS_OUTMULTIPLE = 16;	// You and others have file checked out
        public const int SCC_STATUS_OUTOFDATE = 32;	// You don't have the latest version of file
        public const int SCC_STATUS_DELETED = 64;	// file has been deleted in this project
        public const int SCC_STATUS_LOCKED = 128;	// file is locked in this project (obsolete -- SCC_STATUS_OUTEXCLUSIVE)
        public const int SCC_STATUS_MERGED = 256;	// Project has multiple modified files that need merging
        public const int SCC_STATUS_SHARED = 512;	// This file is shared with other projects
        public const int SCC_STATUS_PINNED = 1024;	// this file is pinned to current local version in this project
        public const int SCC_STATUS_MODIFIED = 2048;	// this local file has been changed in the project
        public const int SCC_STATUS_OUTBYUSER = 4096;	// this file is checked out by somebody but does not need pull to update
        public const int SCC_STATUS_NOMERGE = 8192;	// project doesn't want to merge the file
        public const int SCC_STATUS_RESERVED_1 = 16384;	// Reserved
        public const int SCC_STATUS_RESERVED_2 = 32768;	// Reserved

    }
}
