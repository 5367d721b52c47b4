using System;
using System.Runtime.InteropServices;
using com.ibm.team.explorer.extensions.common;

namespace com.ibm.team.explorer.extensions.contextmenu
{
    /// <summary>
    /// The GUID and IUnknown layout fix the COM contract; changing the member order breaks existing
    /// native callers.
    /// </summary>
    [Guid("21485407-FA90-407F-9FA6-857A8BE9BEBF")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

    public interface IRTCContextMenuBridge
    {
        /// <summary>
        /// bridge method to provide the filepaths on which the context menu was invoked from explorer
        /// </summary>
        /// <param name="dataObj"></param>
        void SetPaths(IDataObject dataObj);
        /// <summary>
        /// client Menu to prepare the menu items to be shown based on the aggregated datam passed through <see>SetPaths</see>
        /// </summary>
        void PrepareMenuItems();
        /// <summary>
        /// False when PrepareMenuItems found no enabled contributions, so the caller can skip
        /// adding the menu.
        /// </summary>
        bool HasMenuItemsToShow();
        /// <summary>
        /// Returns the number of command ids consumed starting at idCmdFirst.
        /// </summary>
        int QueryContextMenu(IntPtr hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint flags);
        /// <summary>
        /// client to answer the explorer query for invocation by the user
        /// during user has invoked the context menu
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="idCmd"> idCmd= idCmd_passed - idCmdFirst see <see>QueryContextMenu</see></param>
        void InvokeCommand(IntPtr hwnd, int idCmd);
        /// <summary>
        /// idCmd is the same offset from idCmdFirst as in InvokeCommand; unknown offsets give an
        /// empty string.
        /// </summary>
        string GetCommandString(int idCmd);
        /// <summary>
        /// Clear the object on deselction of filepaths
        /// </summary>
        void FinalizeObjects();
    }
}
