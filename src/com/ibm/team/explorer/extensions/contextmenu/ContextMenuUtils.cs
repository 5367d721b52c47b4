/*
 * Turns shell file paths into FileItem objects and wraps them in a Selection, which the context
 * menu bridge hands to the menu contribution registry.
 */
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.registry;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.contextmenu
{
    [ComVisible(false)]
    class ContextMenuUtils
    {
        internal static Selection GetSelection(List<string> filepaths) {

            var fileItems = GetFileItems(filepaths.ToArray());
            var selection = Selection.Create(null, fileItems);
            return selection;
        }
        internal static Selection GetSelection(List<FileItem> items)
        {
            var selection = Selection.Create(null, items);
            return selection;
        }


        /// <summary>
        /// Makes one FileItem per path, in input order; duplicates are kept, and an empty array
        /// gives an empty list.
        /// </summary>
        internal static List<FileItem> GetFileItems(string[] filepaths)
        {
            var fileItems = new List<FileItem>();
            foreach (var filepath in filepaths)
            {
                var item = new FileItem(filepath);
                fileItems.Add(item);
            }
            return fileItems;
        }
    }
}
