/*
 * Carries two strings and an unsigned type code across COM as a struct with a fixed GUID.
 */
namespace com.ibm.team.explorer.extensions.contextmenu
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("0350654A-21A6-4862-990E-E0B8EA8E1ABA")]
    [ComVisible(true)]
    public struct ContextMenuInfo
    {
        /// <summary>
        /// Marshalled as null-terminated UTF-16 string pointers.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string MenuName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string MenuHelpString;

        public uint Type;
    }
}
