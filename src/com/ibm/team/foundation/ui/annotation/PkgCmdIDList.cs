// PkgCmdID.cs

namespace com.ibm.team.foundation.ui.annotation
{
    /// <summary>
    /// Holds numeric command identifiers as compile-time constants.
    /// </summary>
    static class PkgCmdIDList
    {
        public const uint cmdidDecorateFile = 0x100;
    };
}
