/*
 * Serves a shell context menu over COM: it passes the selected paths to the registered menu
 * contributions and turns the enabled ones into native Win32 menu items. The expected order is
 * SetPaths to capture the selection, PrepareMenuItems to filter contributions, HasMenuItemsToShow,
 * then QueryContextMenu to build the menus and assign command ids. After that come InvokeCommand
 * or GetCommandString for a chosen id, and FinalizeObjects to dispose items and clear state. The
 * fields carry state between these calls, and command ids are stored as offsets from the first id
 * the shell supplies.
 */
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.explorer.extensions.utils;
using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;
using Extension.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.contextmenu
{
    /// <summary>
    /// Implements IRTCContextMenuBridge Menu interface. This implementation is going to act as a bridge between the calling client 
    /// and the actual handler (which shall be communicating back to the service side).
    /// New versions of contextmenu shall override/implement this class.
    /// </summary>
    [Guid("CEB70E50-00BE-401B-9BF4-8423D535EADD")]
    [ComVisible(true)]
    public class RTCContextMenuBridge : IRTCContextMenuBridge
    {
        #region win32 menu constants
        /// <summary>
        /// Win32 menu bits. The MIIM values mark which MENUITEMINFO fields InsertMenuItemW reads,
        /// MFT_STRING marks a text item, and MF_SEPARATOR is the InsertMenuW flag for a divider
        /// line.
        /// </summary>
        private const uint MIIM_ID = 0x2;
        private const uint MIIM_SUBMENU = 0x4;
        private const uint MIIM_STRING = 0x40;
        private const uint MIIM_BITMAP = 0x80;
        private const uint MIIM_FTYPE = 0x100;
        private const uint MFT_STRING = 0x0;
        private const uint MF_SEPARATOR = 0x800;
        #endregion

        #region private data members
        /// <summary>
        /// Replaced by each SetPaths and passed both to ShouldEnable and to the chosen handler, so
        /// handlers see the same selection the menu was built for.
        /// </summary>
        private List<FileItem> _mFileItems = new List<FileItem>();
        /// <summary>
        /// Enabled items from the last PrepareMenuItems; while it is empty, HasMenuItemsToShow
        /// returns false.
        /// </summary>
        private List<ExplorerMenuItem> _allExplorerMenuItems = new List<ExplorerMenuItem>();
        private ExplorerMenuItem _mainMenuItem;
        /// <summary>
        /// Maps a command offset (wID minus idCmdFirst) to the leaf item whose handler and help
        /// text it selects; parent entries get no key.
        /// </summary>
        private readonly Dictionary<int, ExplorerMenuItem> _commandIdDict = new Dictionary<int, ExplorerMenuItem>();
        #endregion

        #region static initializers
        /// <summary>
        /// Reading DefaultInstance makes that singleton initialize once, before the first bridge
        /// instance is built; the value itself is discarded.
        /// </summary>
        static RTCContextMenuBridge()
        {
            var tmp = SccWinExplorerInit.DefaultInstance;
        }
        #endregion

        public RTCContextMenuBridge()
        {
            // Same pattern per instance: touching ScmInitializer.DefaultInstance runs its
            // initialization, and the value is not kept.
            var tmp = ScmInitializer.DefaultInstance;
        }

        #region Ipluggedinmenus members
        public void SetPaths(IDataObject obj)
        {
            // Converted straight to FileItems, which PrepareMenuItems and InvokeCommand later use.
            var items = DataObjectUtils.GetPaths(obj);
            this._mFileItems = ContextMenuUtils.GetFileItems((items as List<string>).ToArray());
        }
        public void PrepareMenuItems()
        {
            var selection = ContextMenuUtils.GetSelection(this._mFileItems);
            // The registry returns the contributions for this selection; GetExplorerMenuItems then
            // keeps only those whose ShouldEnable accepts the current files.
            var contribItems = MenuContributionRegistry.INSTANCE.GetContextMenuItemContributions(selection);
            this._allExplorerMenuItems = GetExplorerMenuItems(contribItems, this._mFileItems);
        }

        public bool HasMenuItemsToShow()
        {
            if (this._allExplorerMenuItems.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Disposes the prepared items and the main item, then clears the id map so the next
        /// QueryContextMenu starts its offsets fresh; _mFileItems is left as it is.
        /// </summary>
        public void FinalizeObjects()
        {
            foreach (var item in this._allExplorerMenuItems)
            {
                item.Dispose();
            }
            if (this._mainMenuItem != null)
                this._mainMenuItem.Dispose();
            this._commandIdDict.Clear();
            this._allExplorerMenuItems.Clear();
        }


        #region context menu handlers
        /// <summary>
        /// Inserts one top-level entry into the shell menu with a popup submenu, then fills the
        /// popup group by group. Each leaf takes the next id from idCmdFirst and is keyed by its
        /// offset; a parent also takes an id but is not keyed. Example: idCmdFirst 100, one simple
        /// item, then a parent with two children gives wIDs 100, 101, 102 and 103, keys 0, 2 and 3,
        /// and a return of 4.
        /// </summary>
        public int QueryContextMenu(IntPtr hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint flags)
        {
            var originalIdCmdFirst = idCmdFirst;
            uint idCmdCurr = idCmdFirst;
            IntPtr hPopUp = User32.CreatePopupMenu();
            {
                // A new main item is made on every call; FinalizeObjects disposes the latest one.
                this._mainMenuItem = this.CreateExplorerMainMenuItem();
                MENUITEMINFO info;
                info = new MENUITEMINFO();
                info.cbSize = (uint)Marshal.SizeOf(info);
                // No MIIM_ID is set, so the top entry uses no command id and only opens hPopUp.
                info.fMask = (MIIM_FTYPE | MIIM_STRING | MIIM_BITMAP | MIIM_SUBMENU);
                info.dwTypeData = this._mainMenuItem.DisplayName;
                info.fType = MFT_STRING;
                info.cch = (uint)this._mainMenuItem.DisplayName.Length;
                info.hSubMenu = hPopUp;
                info.hbmpItem = this._mainMenuItem.HBitMap;
                // The third argument 1 makes indexMenu a position rather than a command id.
                User32.InsertMenuItemW(hmenu, indexMenu, 1, ref info);
                indexMenu++;
            }
            // Groups come back in ascending Grouping order, so a lower Grouping places a group
            // higher in the popup.
            var dict = GetSortedMenuItems(this._allExplorerMenuItems);

            var keys = dict.Keys;
            int count1 = 0;
            foreach (int key in keys)
            {
                List<ExplorerMenuItem> lst = null;
                dict.TryGetValue(key, out lst);
                count1++;
                if (lst == null)
                    continue;

                foreach (var menu in lst)
                {
                    // Items whose Type is neither SimpleItem nor ParentMenuItem are not inserted
                    // and use no id.
                    if (menu.Type.Equals(MenuItemType.SimpleItem))
                    {
                        MENUITEMINFO info = new MENUITEMINFO(); info.cbSize = (uint)Marshal.SizeOf(info);
                        info.fMask = (MIIM_FTYPE | MIIM_STRING | MIIM_BITMAP | MIIM_ID);
                        info.wID = idCmdCurr;
                        info.dwTypeData = menu.DisplayName;
                        info.fType = MFT_STRING;
                        info.cch = (uint)menu.DisplayName.Length;
                        info.hbmpItem = menu.HBitMap;
                        User32.InsertMenuItemW(hPopUp, indexMenu, 1, ref info);
                        // The check keeps Add from throwing if the offset is already mapped, for
                        // example on a second QueryContextMenu before FinalizeObjects; the first
                        // mapping then stays.
                        if (!this._commandIdDict.TryGetValue((int)(idCmdCurr - originalIdCmdFirst), out ExplorerMenuItem item))
                        {
                            this._commandIdDict.Add((int)(idCmdCurr - originalIdCmdFirst), menu);
                        }
                        idCmdCurr++;
                        indexMenu++;
                    }
                    else if (menu.Type.Equals(MenuItemType.ParentMenuItem))
                    {
                        var popup = User32.CreatePopupMenu();
                        MENUITEMINFO info = new MENUITEMINFO(); info.cbSize = (uint)Marshal.SizeOf(info);
                        // The parent sets MIIM_ID and so uses an id, but it gets no _commandIdDict
                        // entry, so invoking that offset does nothing.
                        info.fMask = (MIIM_FTYPE | MIIM_STRING | MIIM_BITMAP | MIIM_SUBMENU | MIIM_ID);
                        info.wID = idCmdCurr;
                        info.hSubMenu = popup;
                        info.hbmpItem = menu.HBitMap;
                        info.dwTypeData = menu.DisplayName;
                        info.fType = MFT_STRING;
                        info.cch = (uint)menu.DisplayName.Length;
                        User32.InsertMenuItemW(hPopUp, indexMenu, 1, ref info);
                        idCmdCurr++;
                        indexMenu++;

                        uint popMenuIndex = 0;
                        // Children are grouped the same way as the top level, but each child is
                        // inserted as a plain command item whatever its own Type, so deeper levels
                        // are not shown.
                        var subDict = GetSortedMenuItems(menu.ChildMenuItems);
                        var subKeys = subDict.Keys;
                        int count2 = 0;
                        foreach (int subKey in subKeys)
                        {
                            List<ExplorerMenuItem> subLst = null;
                            subDict.TryGetValue(subKey, out subLst);
                            count2++;
                            if (subLst == null)
                                continue;

                            foreach (var subMenu in subLst)
                            {
                                info = new MENUITEMINFO(); info.cbSize = (uint)Marshal.SizeOf(info);
                                info.fMask = (MIIM_FTYPE | MIIM_STRING | MIIM_BITMAP | MIIM_ID);
                                info.wID = idCmdCurr;
                                info.dwTypeData = subMenu.DisplayName;
                                info.fType = MFT_STRING;
                                info.cch = (uint)subMenu.DisplayName.Length;
                                info.hbmpItem = subMenu.HBitMap;
                                // Child positions restart at 0 inside their own popup, while ids
                                // continue the shared idCmdCurr sequence.
                                User32.InsertMenuItemW(popup, popMenuIndex, 1, ref info);
                                if (!this._commandIdDict.TryGetValue((int)(idCmdCurr - originalIdCmdFirst), out ExplorerMenuItem item))
                                {
                                    this._commandIdDict.Add((int)(idCmdCurr - originalIdCmdFirst), subMenu);
                                }
                                idCmdCurr++;
                                popMenuIndex++;
                            }
                            // count2 equals subKeys.Count only on the last group, so separators
                            // fall between groups and never after the last; groups 1 and 3 give
                            // one separator.
                            if (count2 != subKeys.Count)
                                User32.InsertMenuW(popup, popMenuIndex++, MF_SEPARATOR, 0, "");
                        }
                    }
                }
                // Same rule at the top level: a separator goes after each group except the last.
                if (keys.Count != count1)
                    User32.InsertMenuW(hPopUp, indexMenu++, MF_SEPARATOR, 0, "");
            }
            // idCmdFirst is never changed, so this is the number of ids handed out, which the
            // shell uses to reserve its range.
            return (int)(idCmdCurr - idCmdFirst);
        }

        /// <summary>
        /// idCmd is the offset keyed in QueryContextMenu. An unknown offset, including one for a
        /// parent item, returns without action. Any exception from the lookup or the handler is
        /// traced and not passed back over COM.
        /// </summary>
        public void InvokeCommand(IntPtr hwnd, int idCmd)
        {
            try
            {
                ExplorerMenuItem item = null;
                if (!this._commandIdDict.TryGetValue(idCmd, out item))
                {
                    return;
                }

                try
                {
                    // The handler gets the owner window and the file items from SetPaths.
                    item.Handler.Invoke(hwnd, this._mFileItems);
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }

            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Returns the item's HelpText for a known offset. An unknown offset gets an empty string,
        /// and so does an exception, which is traced with a warning.
        /// </summary>
        public string GetCommandString(int idCmd)
        {
            try
            {
                ExplorerMenuItem item;
                if (!this._commandIdDict.TryGetValue(idCmd, out item))
                {
                    return string.Empty;
                }
                try
                {
                    var str = item.HelpText;
                    return str;

                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning,
                        "RTCContextMenuBridge:GetCommandString - Unable to find explorermenuitem.Invalid command id provided");
                    RTCTrace.Exception(e);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning,
                    "RTCContextMenuBridge:GetCommandString - Invalid command id provided");
                RTCTrace.Exception(e);
            }

            return string.Empty;

        }
        #endregion

        # endregion
        /// <summary>
        /// Puts items into buckets by Grouping in a SortedDictionary, so keys come out in ascending
        /// order, and each bucket keeps input order. For example, groupings 2, 1, 2 for a, b, c
        /// give {1: [b], 2: [a, c]}. Null input gives an empty dictionary.
        /// </summary>
        private SortedDictionary<int, List<ExplorerMenuItem>> GetSortedMenuItems(IEnumerable<ExplorerMenuItem> items)
        {
            var returnDict = new SortedDictionary<int, List<ExplorerMenuItem>>();
            if (items == null)
                return returnDict;
            foreach (var item in items)
            {
                int key = item.Grouping;
                List<ExplorerMenuItem> value = null;
                returnDict.TryGetValue(key, out value);
                if (value == null)
                {
                    value = new List<ExplorerMenuItem>();
                    returnDict.Add(item.Grouping, value);
                }
                value.Add(item);
            }
            return returnDict;
        }
        /// <summary>
        /// Keeps contributions that are ExplorerMenuItems and whose ShouldEnable returns true for
        /// the files. Any exception for one item, including from a contribution of another type, is
        /// traced and that item is skipped, so the rest still appear.
        /// </summary>
        static List<ExplorerMenuItem> GetExplorerMenuItems(IEnumerable<ContributedMenuItem> items, IList<FileItem> fileItems)
        {
            var retList = new List<ExplorerMenuItem>();
            if (items == null)
                return retList;
            foreach (var item in items)
            {
                try
                {
                    var eItem = item as com.ibm.team.explorer.scm.data.ExplorerMenuItem;
                    bool shouldEnable = eItem.ShouldEnable(fileItems);
                    if (!shouldEnable)
                        continue;
                    retList.Add(eItem);
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }
            }
            return retList;
        }

        /// <summary>
        /// Supplies the text and icon of the single top-level entry placed in the shell's menu;
        /// QueryContextMenu calls it anew each time.
        /// </summary>
        private ExplorerMenuItem CreateExplorerMainMenuItem()
        {
            ExplorerMenuItem item = new ExplorerMenuItem(RTCContextMenuExtensionResources.MAIN_MENU,
               MenuItemType.ParentMenuItem, null, null, string.Empty, 0,
               ExplorerImageCollection.GetImagePath("rtc-menu.ico"));
            return item;
        }

    }
}
