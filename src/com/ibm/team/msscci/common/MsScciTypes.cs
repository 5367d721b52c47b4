/*
 * Managed copies of the source code control interface's constants, flags, callback signatures and
 * data structures, used as plain values by the rest of the code. Return codes follow one sign
 * convention that the three IS_SCC_ helpers test: negative values are errors, zero is success,
 * positive values are informational results. The version number packs the major version in the
 * high 16 bits and the minor one in the low 16 bits. Some groups are single-bit flags meant to be
 * combined with OR, while others, such as change kinds, extended capabilities and option ids, are
 * plain ordinal values to compare for equality.
 */
using System;
namespace com.ibm.team.msscci.common.@internal
{
    public class MsScciTypes
    {

        public const int SCC_MAJOR_VER_VAL = 1; // major version number
        public const int SCC_MINOR_VER_VAL = 3; // minor version number

        /// <summary>
        /// Worked example: for SCC_VER_NUM 0x00010003, shifting right by 16 and masking gives 1,
        /// and masking the low 16 bits gives 3.
        /// </summary>
        public int SCC_GET_MAJOR_VER(int ver) { return (((ver) >> 16) & 0xffff); }
        public int SCC_GET_MINOR_VER(int ver) { return ((ver) & 0xffff); }


        /// <summary>
        /// Packs major and minor as (1 &lt;&lt; 16) | 3, which the two getters above take apart
        /// again.
        /// </summary>
        public const int SCC_VER_NUM = 0x00010003; // all the version put together

        /// <summary>
        /// Any negative code counts as an error; for example SCC_E_UNKNOWNPROJECT (-2) gives true.
        /// </summary>
        public bool IS_SCC_ERROR(int rtn) 
        { 
            if (rtn >= 0) 
                return false; 
            else 
                return true; 
        }

        /// <summary>
        /// Only exactly zero is success: SCC_I_OPERATIONCANCELED (2) gives false here but true from
        /// IS_SCC_WARNING.
        /// </summary>
        public bool IS_SCC_SUCCESS(int rtn)
        { 
            if (rtn != 0)
                return false; 
            else 
                return true; 
        }

        /// <summary>
        /// Positive codes are the SCC_I_ informational results; zero and all errors give false.
        /// </summary>
        public bool IS_SCC_WARNING(int rtn) 
        { 
            if (rtn <= 0) 
                return false; 
            else 
                return true; 
        }

        /// <summary>
        /// Registry path and value names under which a source code control provider is registered.
        /// </summary>
        public const string STR_SCC_PROVIDER_REG_LOCATION = "Software\\SourceCodeControlProvider";
        public const string STR_PROVIDERREGKEY = "ProviderRegKey";
        public const string STR_SCCPROVIDERPATH = "SCCServerPath";
        public const string STR_SCCPROVIDERNAME = "SCCServerName";

        /// <summary>
        /// INI section and key names, plus the keys that carry the project name and auxiliary path.
        /// </summary>
        public const string STR_SCC_INI_SECTION = "Source Code Control";
        public const string STR_SCC_INI_KEY = @"SourceCodeControlProvider";
        public const string SCC_PROJECTNAME_KEY = "SCC_Project_Name";
        public const string SCC_PROJECTAUX_KEY = "SCC_Aux_Path";

        // Strings pulled out of the Visual Studio code
        public const string SCC_STATUS_FILE = "MSSCCPRJ.SCC";
        /// <summary>
        /// Names and marker text used with the MSSCCPRJ.SCC status file and related settings.
        /// </summary>
        public const string SCC_KEY = "SCC";
        public const string SCC_FILE_SIGNATURE = "This is a source code control file";
        public const string SCC_NSE = "Namespace Extension";
        public const string SCC_NSE_DisableOpenSCC = "DisableOpenFromSourceControl";
        public const string STR_SCCHELPCOLLECTION = "HelpCollection";

        public const string STR_UI_LANGUAGE = "UILanguage";
        public const string STR_SRCSAFE_ROOT_KEY = @"Software\Microsoft\SourceSafe";

        /// <summary>
        /// Each LEN is its matching SIZE minus one, leaving room for the terminating zero: a
        /// 32-slot buffer holds 31 characters and a 301-slot buffer holds 300.
        /// </summary>
        public const int SCC_NAME_LEN = (32-1); // including the final zero
        public const int SCC_AUXLABEL_LEN = (32-1); // including the final zero
        public const int SCC_USER_LEN = (32-1); // including the final zero
        public const int SCC_PRJPATH_LEN  = (301-1); // including the final zero

        public const int SCC_NAME_SIZE = 32; // just the array size (including the final zero)
        public const int SCC_AUXLABEL_SIZE = 32; // just the array size (including the final zero)
        public const int SCC_USER_SIZE = 32; // just the array size (including the final zero)
        public const int SCC_PRJPATH_SIZE = 301; // just the array size (including the final zero)

        /// <summary>
        /// Positive informational results; they pass IS_SCC_WARNING and fail IS_SCC_SUCCESS.
        /// </summary>
        public const int SCC_I_SHARESUBPROJOK = 7;
        public const int SCC_I_FILEDIFFERS = 6;
        public const int SCC_I_RELOADFILE = 5;
        public const int SCC_I_FILENOTAFFECTED = 4;
        public const int SCC_I_PROJECTCREATED = 3;
        public const int SCC_I_OPERATIONCANCELED = 2;
        public const int SCC_I_ADV_SUPPORT = 1;
        public const int SCC_OK = 0;
        /// <summary>
        /// Error codes run consecutively from -1 down to -31, all of which IS_SCC_ERROR reports as
        /// errors.
        /// </summary>
        public const int SCC_E_INITIALIZEFAILED = (-1);
        public const int SCC_E_UNKNOWNPROJECT = (-2);
        public const int SCC_E_COULDNOTCREATEPROJECT = (-3);
        public const int SCC_E_NOTCHECKEDOUT = (-4);
        public const int SCC_E_ALREADYCHECKEDOUT = (-5);
        public const int SCC_E_FILEISLOCKED = (-6);
        public const int SCC_E_FILEOUTEXCLUSIVE = (-7);
        public const int SCC_E_ACCESSFAILURE = (-8);
        public const int SCC_E_CHECKINCONFLICT = (-9);
        public const int SCC_E_FILEALREADYEXISTS = (-10);
        public const int SCC_E_FILENOTCONTROLLED = (-11);
        public const int SCC_E_FILEISCHECKEDOUT = (-12);
        public const int SCC_E_NOSPECIFIEDVERSION = (-13);
        public const int SCC_E_OPNOTSUPPORTED = (-14);
        public const int SCC_E_NONSPECIFICERROR = (-15);
        public const int SCC_E_OPNOTPERFORMED = (-16);
        public const int SCC_E_TYPENOTSUPPORTED = (-17);
        public const int SCC_E_VERIFYMERGE = (-18);
        public const int SCC_E_FIXMERGE = (-19);
        public const int SCC_E_SHELLFAILURE = (-20);
        public const int SCC_E_INVALIDUSER = (-21);
        public const int SCC_E_PROJECTALREADYOPEN = (-22);
        public const int SCC_E_PROJSYNTAXERR = (-23);
        public const int SCC_E_INVALIDFILEPATH = (-24);
        public const int SCC_E_PROJNOTOPEN = (-25);
        public const int SCC_E_NOTAUTHORIZED = (-26);
        public const int SCC_E_FILESYNTAXERR = (-27);
        public const int SCC_E_FILENOTEXIST = (-28);
        public const int SCC_E_CONNECTIONFAILURE = (-29);
        public const int SCC_E_UNKNOWNERROR = (-30);
        public const int SCC_E_BACKGROUNDGETINPROGRESS = (-31);

        public const int SCC_OP_CREATEIFNEW = 0x00000001;
        public const int SCC_OP_SILENTOPEN = 0x00000002;

        public const int SCC_KEEP_CHECKEDOUT = 0x00001000;
        public const int SCC_ADD_STORELATEST = 0x00000004;

        /// <summary>
        /// AUTO is zero, meaning no type bit set; the others are distinct bits, so encodings can be
        /// tested with a mask.
        /// </summary>
        public const int SCC_FILETYPE_AUTO = 0x00000000;
        public const int SCC_FILETYPE_TEXT = 0x00000001;
        public const int SCC_FILETYPE_BINARY = 0x00000002;
        public const int SCC_FILETYPE_TEXT_ANSI = 0x00000008;
        public const int SCC_FILETYPE_UTF8 = 0x00000010;
        public const int SCC_FILETYPE_UTF16LE = 0x00000020;
        public const int SCC_FILETYPE_UTF16BE = 0x00000040;

        public const int SCC_DIFF_IGNORECASE = 0x00000002;
        public const int SCC_DIFF_IGNORESPACE = 0x00000004;
        public const int SCC_DIFF_QD_CONTENTS = 0x00000010;
        public const int SCC_DIFF_QD_CHECKSUM = 0x00000020;
        public const int SCC_DIFF_QD_TIME = 0x00000040;
        /// <summary>
        /// Combines the three quick-diff bits: 0x10 | 0x20 | 0x40 = 0x70.
        /// </summary>
        public const int SCC_DIFF_QUICK_DIFF = (SCC_DIFF_QD_CONTENTS|SCC_DIFF_QD_CHECKSUM|SCC_DIFF_QD_TIME);

        public const int SCC_GET_ALL = 0x00000001;
        public const int SCC_GET_RECURSIVE = 0x00000002;
        public const int SCC_GET_OVERWRITE = 0x00000004;

        public const int SCC_PL_DIR = 0x00000001;
        public const int SCC_CHECKOUT_LOCALVER = 0x00000002;

        public const int SCC_RD_DEFAULT = 0x00000000;
        public const int SCC_RD_EMPTYTREE = 0x00000001;

        public const int SCC_PDL_ONELEVEL = 0;
        public const int SCC_PDL_RECURSIVE = 1;
        public const int SCC_PDL_INCLUDEFILES = 2;

        /// <summary>
        /// Ordinal change kinds from 0 to 9, not bits; a single value is compared for equality, as
        /// in the dwChangeType field of QUERYCHANGESDATA.
        /// </summary>
        public const int SCC_CHANGE_UNKNOWN = 0;
        public const int SCC_CHANGE_UNCHANGED = 1;
        public const int SCC_CHANGE_DIFFERENT = 2;
        public const int SCC_CHANGE_NONEXISTENT = 3;
        public const int SCC_CHANGE_DATABASE_DELETED = 4;
        public const int SCC_CHANGE_LOCAL_DELETED = 5;
        public const int SCC_CHANGE_DATABASE_ADDED = 6;
        public const int SCC_CHANGE_LOCAL_ADDED = 7;
        public const int SCC_CHANGE_RENAMED_TO = 8;
        public const int SCC_CHANGE_RENAMED_FROM = 9;

        /// <summary>
        /// Ordinal indexes of user preferences, numbered 0 to 21 with no gaps.
        /// </summary>
        public enum ERtcSccUserPreference : int
        {
            CHECKOUT_LOCKFILE = 0,
            UNDOCHECKOUT_UNLOCKFILE = 1,
            CHECKIN_DELIVERCHANGES = 2,
            CHECKIN_UNLOCKFILEAFTERDELIVERING = 3,
            PENDINGCHANGES_AUTOOPENATSTARTUP = 4,
            ASSOCIATE_WORKITEM_CHECKIN = 5,
            GET_OVERWRITELOCAL = 6,
            MISCELLANEOUS_ALWAYSFETCHPROPERTIESFROMSERVER = 7,
            MISCELLANEOUS_GLOBALTRACELEVEL = 8,
            REMOVE_KEEPLOCALFILE = 9,
            REMOVE_DELIVERFILES = 10,
            RENAME_KEEPLOCALFILE = 11,
            RENAME_DELIVERFILES = 12,
            UILANGUAGE_USESYSTEMLOCALE = 13,
            COMPARETOOL_USEEXTERNALTOOL = 14,
            COMPARETOOL_TOOLTOUSE = 15,
            COMPARETOOL_TOOL_TWOWAYEXECUTABLEPATH = 16,
            COMPARETOOL_TOOL_TWOWAYLOCALCOMPAREARGSFORMAT = 17,
            COMPARETOOL_TOOL_TWOWAYREMOTECOMPAREARGSFORMAT = 18,
            COMPARETOOL_TOOL_SUPPORTSTHREEWAYCOMPARE = 19,
            COMPARETOOL_TOOL_THREEWAYEXECUTABLEPATH = 20,
            COMPARETOOL_TOOL_THREEWAYARGSFORMAT = 21
        }

        /// <summary>
        /// Typed uint because the top capability, 0x80000000, is out of range for int; each
        /// capability is one bit and a set is their OR.
        /// </summary>
        public const uint SCC_CAP_REMOVE = 0x00000001;
        public const uint SCC_CAP_RENAME = 0x00000002;
        public const uint SCC_CAP_DIFF = 0x00000004;
        public const uint SCC_CAP_HISTORY = 0x00000008;
        public const uint SCC_CAP_PROPERTIES = 0x00000010;
        public const uint SCC_CAP_RUNSCC = 0x00000020;
        public const uint SCC_CAP_GETCOMMANDOPTIONS = 0x00000040;
        public const uint SCC_CAP_QUERYINFO = 0x00000080;
        public const uint SCC_CAP_GETEVENTS = 0x00000100;
        public const uint SCC_CAP_GETPROJPATH = 0x00000200;
        public const uint SCC_CAP_ADDFROMSCC = 0x00000400;
        public const uint SCC_CAP_COMMENTCHECKOUT = 0x00000800;
        public const uint SCC_CAP_COMMENTCHECKIN = 0x00001000;
        public const uint SCC_CAP_COMMENTADD = 0x00002000;
        public const uint SCC_CAP_COMMENTREMOVE = 0x00004000;
        public const uint SCC_CAP_TEXTOUT = 0x00008000;
        public const uint SCC_CAP_CREATESUBPROJECT = 0x00010000;
        public const uint SCC_CAP_GETPARENTPROJECT = 0x00020000;
        public const uint SCC_CAP_BATCH = 0x00040000;
        public const uint SCC_CAP_DIRECTORYSTATUS = 0x00080000;
        public const uint SCC_CAP_DIRECTORYDIFF = 0x00100000;
        public const uint SCC_CAP_ADD_STORELATEST = 0x00200000;
        public const uint SCC_CAP_HISTORY_MULTFILE = 0x00400000;
        public const uint SCC_CAP_IGNORECASE = 0x00800000;
        public const uint SCC_CAP_IGNORESPACE = 0x01000000;
        public const uint SCC_CAP_POPULATELIST = 0x02000000;
        public const uint SCC_CAP_COMMENTPROJECT = 0x04000000;
        public const uint SCC_CAP_MULTICHECKOUT = 0x08000000;
        public const uint SCC_CAP_DIFFALWAYS = 0x10000000;
        public const uint SCC_CAP_GET_NOUI = 0x20000000;
        public const uint SCC_CAP_REENTRANT = 0x40000000;
        public const uint SCC_CAP_SCCFILE = 0x80000000;

        /// <summary>
        /// Extended capabilities are queried one at a time by ordinal id from 1 to 11, not combined
        /// as bits.
        /// </summary>
        public const int SCC_EXCAP_CHECKOUT_LOCALVER = 1;
        public const int SCC_EXCAP_BACKGROUND_GET = 2;
        public const int SCC_EXCAP_ENUM_CHANGED_FILES = 3;
        public const int SCC_EXCAP_POPULATELIST_DIR = 4;
        public const int SCC_EXCAP_QUERYCHANGES = 5;
        public const int SCC_EXCAP_ADD_FILES_FROM_SCC = 6;
        public const int SCC_EXCAP_GET_USER_OPTIONS = 7;
        public const int SCC_EXCAP_THREADSAFE_QUERY_INFO = 8;
        public const int SCC_EXCAP_REMOVE_DIR = 9;
        public const int SCC_EXCAP_DELETE_CHECKEDOUT = 10;
        public const int SCC_EXCAP_RENAME_CHECKEDOUT = 11;

        /// <summary>
        /// The four SccMsgFlags background messages, values 8 to 11, lie inside this inclusive
        /// range, so a range test picks them out.
        /// </summary>
        public const int SCC_FIRST_BACKGROUND_MSG = 8; // first message the background thread sends to the SccCallbackApiControl : "SCC_MSG_BACKGROUND_IS_CANCELLED"
        public const int SCC_LAST_BACKGROUND_MSG = 11; // last message the background thread sends to the SccCallbackApiControl : "SCC_MSG_BACKGROUND_ON_MESSAGE"

        /// <summary>
        /// Option ids, followed by the values each option accepts.
        /// </summary>
        public const int SCC_OPT_EVENTQUEUE = 1;
        public const int SCC_OPT_USERDATA = 2;
        public const int SCC_OPT_HASCANCELMODE = 3;
        public const int SCC_OPT_NAMECHANGEPFN = 4;
        public const int SCC_OPT_SCCCHECKOUTONLY = 5;
        public const int SCC_OPT_SHARESUBPROJ = 6;

        public const int SCC_OPT_EQ_DISABLE  = 0;
        public const int SCC_OPT_EQ_ENABLE = 1;
        public const int SCC_OPT_HCM_NO = 0;
        public const int SCC_OPT_HCM_YES = 1;
        public const int SCC_OPT_SCO_NO = 0;
        public const int SCC_OPT_SCO_YES = 1;

        public const int SCC_USEROPT_CHECKOUT_LOCALVER = 1;
        public const int SCC_USEROPT_COLV_NO = 0;
        public const int SCC_USEROPT_COLV_YES = 1;
        public const int SCC_USEROPT_COLV_DISABLED = 2;

        /// <summary>
        /// Statuses combine as bits and are tested with a mask. INVALID is -1, which has every bit
        /// set, so check for it first or every flag test will match; NOTCONTROLLED is zero, meaning
        /// no bit set.
        /// </summary>
        [System.Flags]
        public enum SccStatus : int
        {
            SCC_STATUS_INVALID     = (-1),
            SCC_STATUS_NOTCONTROLLED= 0x00000000,
            SCC_STATUS_CONTROLLED   = 0x00000001,
            SCC_STATUS_CHECKEDOUT   = 0x00000002,
            SCC_STATUS_OUTOTHER     = 0x00000004,
            SCC_STATUS_OUTEXCLUSIVE = 0x00000008,
            SCC_STATUS_OUTMULTIPLE  = 0x00000010,
            SCC_STATUS_OUTOFDATE    = 0x00000020,
            SCC_STATUS_DELETED      = 0x00000040,
            SCC_STATUS_LOCKED       = 0x00000080,
            SCC_STATUS_MERGED       = 0x00000100,
            SCC_STATUS_SHARED       = 0x00000200,
            SCC_STATUS_PINNED       = 0x00000400,
            SCC_STATUS_MODIFIED     = 0x00000800,
            SCC_STATUS_OUTBYUSER    = 0x00001000,
            SCC_STATUS_NOMERGE      = 0x00002000,
            SCC_STATUS_RESERVED_1   = 0x00004000,
            SCC_STATUS_RESERVED_2   = 0x00008000,
            SCC_STATUS_RESERVED_3   = 0x00010000
        }

        /// <summary>
        /// Same pattern as SccStatus: -1 sets every bit and must be tested for before any flag.
        /// </summary>
        [System.Flags]
        public enum SccDirStatus : int
        {
            SCC_DIRSTATUS_INVALID       = (-1),
            SCC_DIRSTATUS_NOTCONTROLLED = 0x00000000,
            SCC_DIRSTATUS_CONTROLLED    = 0x00000001,
            SCC_DIRSTATUS_EMPTYPROJ     = 0x00000002
        }

        /// <summary>
        /// The short names are aliases with the same values, so converting a value back to a name
        /// may return either form.
        /// </summary>
        public enum SCCCOMMAND : int
        {
            SCC_COMMAND_GET = 0,
            SCC_COMMAND_CHECKOUT = 0x1,
            SCC_COMMAND_CHECKIN = 0x2,
            SCC_COMMAND_UNCHECKOUT = 0x3,
            SCC_COMMAND_ADD = 0x4,
            SCC_COMMAND_REMOVE = 0x5,
            SCC_COMMAND_DIFF = 0x6,
            SCC_COMMAND_HISTORY = 0x7,
            SCC_COMMAND_RENAME = 0x8,
            SCC_COMMAND_PROPERTIES = 0x9,
            SCC_COMMAND_OPTIONS = 0xa,
            GET = SCC_COMMAND_GET, CHECKOUT = SCC_COMMAND_CHECKOUT, CHECKIN = SCC_COMMAND_CHECKIN, UNCHECKOUT = SCC_COMMAND_UNCHECKOUT,
            ADD = SCC_COMMAND_ADD, REMOVE = SCC_COMMAND_REMOVE, DIFF = SCC_COMMAND_DIFF, HISTORY = SCC_COMMAND_HISTORY,
            RENAME = SCC_COMMAND_RENAME, PROPERTIES = SCC_COMMAND_PROPERTIES, OPTIONS = SCC_COMMAND_OPTIONS
        }

        /// <summary>
        /// Plain int copies of three status flags, for code that works with raw integers instead of
        /// the enum.
        /// </summary>
        public const int SCC_STATUS_CONTROLLED = (int)SccStatus.SCC_STATUS_CONTROLLED;
        public const int SCC_STATUS_CHECKEDOUT = (int)SccStatus.SCC_STATUS_CHECKEDOUT;
        public const int SCC_STATUS_DELETED = (int)SccStatus.SCC_STATUS_DELETED;

        public delegate int LpTextOutProc(string text, uint flag);
        public delegate bool PopDirListFunc(
                        IntPtr pvCallerData,
                        bool bFolder,
                        string lpDirectoryOrFileName);
        public delegate bool PopListFunc(
                        IntPtr pvCallerData,
                        bool bAddKeep,
                        int nStatus,
                        string lpFile);
        public delegate bool QueryChangesFunc(
                        IntPtr pvCallerData,
                        ref QUERYCHANGESDATA_W pChangesData);
        public delegate void OptNameChangePfn(
                        int pvCallerData,
                        string oldName,
                        string newName);

        /// <summary>
        /// -1 and 0 are the cancel and OK returns; SCC_MSG_INFORMATION is an alias of SCC_MSG_INFO
        /// (1); 8 to 11 are the background messages.
        /// </summary>
        public enum SccMsgFlags : int
        {
            SCC_MSG_RTN_CANCEL = -1,
            SCC_MSG_RTN_OK = 0,
            SCC_MSG_INFO = 1,
            SCC_MSG_INFORMATION = SCC_MSG_INFO,
            SCC_MSG_WARNING = 2,
            SCC_MSG_ERROR = 3,
            SCC_MSG_STATUS = 4,
            SCC_MSG_DOCANCEL = 5,
            SCC_MSG_STARTCANCEL = 6,
            SCC_MSG_STOPCANCEL = 7,
            SCC_MSG_BACKGROUND_IS_CANCELLED = 8,
            SCC_MSG_BACKGROUND_ON_BEFORE_GET_FILE = 9,
            SCC_MSG_BACKGROUND_ON_AFTER_GET_FILE = 10,
            SCC_MSG_BACKGROUND_ON_MESSAGE = 11
        }

        /// <summary>
        /// Payloads for the four background messages; each carries the id of the background
        /// operation it belongs to.
        /// </summary>
        public struct SccMsgDataIsCancelled
        {
            public uint dwBackgroundOperationID;
        }
        public struct SccMsgDataOnBeforeGetFile
        {
            public uint dwBackgroundOperationID;
            public string szFile;
        }
        public struct SccMsgDataOnAfterGetFile
        {
            public uint dwBackgroundOperationID;
            public string szFile;
            public int sResult;
        }
        public struct SccMsgDataOnMessage
        {
            public uint dwBackgroundOperationID;
            public string szMessage;
            public bool bIsError;
        }
 
        public struct QUERYCHANGESDATA_A
        {
            public uint dwSize;
            public string lpFileName;
            public uint dwChangeType;
            public string lpLatestName;
        };

        /// <summary>
        /// Identical in layout to the _A variant; both keep the name fields as managed strings.
        /// </summary>
        public struct QUERYCHANGESDATA_W
        {
            public uint dwSize;
            public string lpFileName;
            public uint dwChangeType;
            public string lpLatestName;
        };
    }
}
