using com.ibm.team.explorer.extensions.common;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.deskband
{
    /// <summary>
    /// The interface used by the DeskBandExtensionBase to manage operations
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    ComVisible(true),
    Guid("0C2CD7D5-4056-4B4E-9558-5C1066746D76")]
    public interface IRTCPendingChangesExtnBridge
    {
        /// <summary>
        /// Gets the window handle of the task pane extension to host it in the underlying shell
        /// </summary>
        /// <returns>return a pointer to the extensions window handle.  Note: Should return the content area of the extension not the root</returns>        
        IntPtr GetWindow();
                
        /// <summary>
        /// Shows our DeskBand
        /// </summary>
        /// <param name="show">indicator of show or hide of the DeskBand</param>
        void ShowDw(bool show);
        
        /// <summary>
        /// Closes our DeskBand
        /// 
        /// throws a COMException if the window is not an instance of our control
        /// </summary>        
        void CloseDw();

        /// <summary>
        /// Asks our extension to return information about our DeskBand
        /// </summary>
        /// <param name="dwBandId">unique key for the band</param>
        /// <param name="dwViewMode">how the hosting shell wants the band to be viewed (for example vertical or horizontal)</param>
        /// <param name="pdbi">The DESKBANDINFO that the hosting shell can use to interact</param>
        void GetBandInfo(uint dwBandId, uint dwViewMode, ref DESKBANDINFO pdbi);

        /// <summary>
        /// Actives our extension in response to focus changes
        /// </summary>
        /// <param name="fActivate">indicator we ar are focusing or leaving focus</param>
        /// <param name="pMsg">The MSG structure associated with the action from the shell</param>
        void UIActivateIO(bool fActivate, ref MSG pMsg);
                        
        /// <summary>
        /// How we can know we have focus
        /// </summary>
        /// <returns>S_OK if we have focus, S_FALSE if we do not.</returns>
        [PreserveSig]
        long HasFocusIO();

        /// <summary>
        /// Used to process explorer actions against our component
        /// </summary>
        /// <param name="pMsg">The message we should prepare for processing, greatly simplified for us</param>
        void TranslateAcceleratorIO(ref MSG pMsg);

        /// <summary>
        /// Provides how we interact with the shell
        /// </summary>
        /// <param name="pUnkSite">IUnknown pointer for the shell</param>
        /// <param name="myDeskBand">WPF Deskband expression of our DeskBand, used to set shell events</param>
        void SetSite(IInputObjectSite pUnkSite, [MarshalAs(UnmanagedType.IUnknown)] object myDeskBand);

        /// <summary>
        /// Provides how we interact with the shell by pushing the shell par
        /// </summary>
        /// <param name="riid">GUID indicator of the type of inbound data</param>
        /// <param name="ppvSite">the inbound interface</param>
        [PreserveSig]
        long GetSite(ref Guid riid, out IntPtr ppvSite);

        /// <summary>
        /// The method to call to have the extension clean itself up
        /// </summary>        
        void Destroy();
    }
    
    /// <summary>
    /// Position of the band in the taskbar
    /// </summary>
    public enum Position
    {
        /// <summary>
        /// Is the band horizontal or wide desktop layout
        /// </summary>
        Horizontal = 0, 
        /// <summary>
        /// Is the band vertical or tall desktop layout
        /// </summary>
        Vertical = 1 
    }
}
