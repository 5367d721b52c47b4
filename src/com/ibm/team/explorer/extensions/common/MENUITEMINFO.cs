using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>
    /// Describes one menu item for InsertMenuItemW. fMask tells which members are valid; the
    /// layout must match the native MENUITEMINFOW, and cbSize must be set to its marshalled size.
    /// </summary>
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MENUITEMINFO
    {
        public uint cbSize;
        public uint fMask;
        public uint fType;
        public uint fState;
        public uint wID;
        public IntPtr hSubMenu;
        public IntPtr hbmpChecked;
        public IntPtr hbmpUnchecked;
        public IntPtr dwItemData;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string dwTypeData;
        public uint cch;
        public IntPtr hbmpItem;
    }
}
