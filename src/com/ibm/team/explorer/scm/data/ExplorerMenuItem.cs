using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// One entry of the explorer's "Team" context menu, as a contribution gives it: its text, its
    /// kind, when it is shown, what it does, its help text, the group it is placed in and its icon.
    /// The menu bridge asks ShouldEnable for the selected files, inserts the shown entries group by
    /// group, and calls Handler with the selection when one is clicked.
    /// </summary>
    public class ExplorerMenuItem : ContributedMenuItem, IDisposable
    {
        /// <summary>
        /// Tells whether the entry is shown for the selected files.
        /// </summary>
        public delegate bool ShouldEnableHandler(IList<FileItem> items);

        /// <summary>
        /// Runs the entry for the selected files; hwnd is the explorer window it was clicked in.
        /// </summary>
        public delegate void DoActionHandler(IntPtr hwnd, IList<FileItem> items);

        private readonly ShouldEnableHandler _shouldEnable;
        private readonly string _iconName;
        private IntPtr _hBitmap = IntPtr.Zero;
        private bool _bitmapLoaded;

        public ExplorerMenuItem(string displayName, MenuItemType type, ShouldEnableHandler shouldEnable,
            DoActionHandler handler, string helpText, int grouping)
            : this(displayName, type, shouldEnable, handler, helpText, grouping, string.Empty)
        {
        }

        public ExplorerMenuItem(string displayName, MenuItemType type, ShouldEnableHandler shouldEnable,
            DoActionHandler handler, string helpText, int grouping, string iconName)
        {
            DisplayName = displayName ?? string.Empty;
            Type = type;
            _shouldEnable = shouldEnable;
            Handler = handler;
            HelpText = helpText ?? string.Empty;
            Grouping = grouping;
            _iconName = iconName;
            Header = DisplayName;
            ChildMenuItems = new List<ExplorerMenuItem>();
        }

        /// <summary>
        /// The text of the entry.
        /// </summary>
        public string DisplayName { get; private set; }

        public MenuItemType Type { get; private set; }

        /// <summary>
        /// What the entry does when clicked; null for a parent entry.
        /// </summary>
        public DoActionHandler Handler { get; private set; }

        /// <summary>
        /// The text the explorer shows in its status bar for the entry.
        /// </summary>
        public string HelpText { get; private set; }

        /// <summary>
        /// Entries with the same grouping are shown together; groups are shown in ascending order
        /// with a separator between them.
        /// </summary>
        public int Grouping { get; private set; }

        /// <summary>
        /// The entries of a parent entry's popup.
        /// </summary>
        public List<ExplorerMenuItem> ChildMenuItems { get; set; }

        /// <summary>
        /// The entry's icon as a bitmap handle for the native menu, made from the named image of the
        /// explorer's image collection on first use; zero when the entry has no icon or it can't be
        /// read.
        /// </summary>
        public IntPtr HBitMap
        {
            get
            {
                if (!_bitmapLoaded)
                {
                    _bitmapLoaded = true;
                    _hBitmap = LoadBitmap(_iconName);
                }
                return _hBitmap;
            }
        }

        /// <summary>
        /// Whether the entry is shown for the selected files; an entry without a condition is
        /// always shown.
        /// </summary>
        public bool ShouldEnable(IList<FileItem> items)
        {
            if (_shouldEnable == null)
            {
                return true;
            }
            return _shouldEnable(items);
        }

        /// <summary>
        /// Frees the bitmap handle of the entry and of its child entries.
        /// </summary>
        public void Dispose()
        {
            if (_hBitmap != IntPtr.Zero)
            {
                DeleteObject(_hBitmap);
                _hBitmap = IntPtr.Zero;
            }
            if (ChildMenuItems != null)
            {
                foreach (ExplorerMenuItem child in ChildMenuItems)
                {
                    child.Dispose();
                }
            }
        }

        private static IntPtr LoadBitmap(string iconName)
        {
            if (string.IsNullOrEmpty(iconName))
            {
                return IntPtr.Zero;
            }
            try
            {
                using (WrapperIcon icon = ExplorerImageCollection.GetIcon(iconName, 16, 16))
                {
                    if (icon == null || icon.Ico == null)
                    {
                        return IntPtr.Zero;
                    }
                    using (Bitmap bitmap = icon.Ico.ToBitmap())
                    {
                        return bitmap.GetHbitmap(Color.FromArgb(0));
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ExplorerMenuItem: unable to load the menu icon " + iconName + ": " + e.Message);
                return IntPtr.Zero;
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
