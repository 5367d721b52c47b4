/*
 * Pairs a menu item's image with its sandbox working copy, and disposing it releases only the
 * image, never the working copy.
 */
using System;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.explorer.notification.menucontributions
{
    class ToolStripMenuItemData: IDisposable
    {
        public readonly com.ibm.team.foundation.ui.explorer.utils.WrapperImage Img;
        public readonly SandboxWorkingCopy SandboxWorkingCopy;

        public ToolStripMenuItemData(com.ibm.team.foundation.ui.explorer.utils.WrapperImage img, SandboxWorkingCopy sandboxWorkingCopy)
        {
            Img = img;
            SandboxWorkingCopy = sandboxWorkingCopy;
        }

        public void Dispose()
        {
            // Img may be null, and then Dispose does nothing, so repeated or image-less disposal
            // doesn't throw here.
            if (Img != null)
            {
                Img.Dispose();
            }
        }
    }
}
