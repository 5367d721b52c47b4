using System;
using System.Runtime;
using System.Runtime.InteropServices;
using com.ibm.team.explorer.extensions.common;

namespace com.ibm.team.explorer.extensions.@namespace
{
    #region Interface
    // The shell calls these members through the vtable, so member order and signatures must not
    // change.
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9C3F7899-8821-4797-A4F3-51F0D5772F70")]
    #endregion
    [ComVisible(true)]
    public interface IRepositoryConnectionExtension_C
    {
        /// <summary>
        /// Returns the window handle of the view.
        /// </summary>
        IntPtr GetViewWindow();
        /// <summary>
        /// Explorer View extension that is RTC specific and can be a .Net UserControl.
        /// This view is displayed when RTC is switched to the Advanced mode. When switched to Basic Mode the CreateViewWindow is invoked to inject Connect to Concert View   
        /// </summary>
        IntPtr CreateViewWindow();
        /// <summary>
        /// Release existing .Net control and its underlying entity/ objects.
        /// </summary>
        void DestroyViewWindow();
        /// <summary>
        /// We recieve the backpointer to eclipse extension site object here that has IP to methods to IS from Shell eg: OnFocusChange
        /// </summary>
        void SetSite(IInputObjectSite site);
        /// <summary>
        /// Returns 0 if the view window contains the focus, else returns 1
        /// </summary>
        long HasFocus();
        /// <summary>
        /// Called with each keyboard message so the view can take part in the shell's Tab
        /// navigation.
        /// </summary>
        void TranslateAcceleratorIO(ref MSG lpMsg);
        /// <summary>
        /// Set focus to view window when the extension is activated via a tab.
        /// </summary>
        void Activate();
    }
}
