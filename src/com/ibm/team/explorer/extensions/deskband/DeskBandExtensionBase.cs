using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.InteropServices;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.extensions.deskband
{
    /// <summary>
    /// Base class for desk band extension implementations.
    /// </summary>
    /// <remarks>
    /// Subclass this class to implement your own desk band extension.
    /// </remarks>
    [ComVisible(false)] //do not expose these APIs to COM
    public abstract class DeskBandExtensionBase : UIEnvironmentInitializer, IDeskBand, IInputObject, IObjectWithSite, IPersist
    {
        private string m_guid = string.Empty;
        private string m_title = string.Empty;
        private const int DefaultHeight = 100;
        private const int DefaultWidth = 100;

        private System.Windows.Forms.UserControl m_form; //the form displaying your UI/contents

        private SiteWrapper m_SiteWrapper; //Object wrapping the explorer toolbar COM object

        /// <summary>
        /// The default area expected for hosting the content. 
        /// </summary>
        private Position m_pos;

        public DeskBandExtensionBase()
        {
        }

        /// <summary>
        /// Sub classes must implement this to get the title
        /// </summary>
        /// <returns></returns>
        protected abstract string GetTitle();

        public abstract System.Guid GetGuid();


        /// <summary>
        /// Initializes the desk band extension.
        /// </summary>
        /// <remarks>
        ///     Called by subclasses after the role of this class has been validated.
        /// </remarks>
        /// <param name="uuid">a unique identifier for the desk band extension. It is used to remember the state of the extension</param>
        /// <param name="title">the title of the extension.</param>
        /// <param name="form">the desk band implementation</param>
        /// <param name="pos">the default/wanted dimensions of the desk band</param>
        public void Initialize(string uuid, string title, System.Windows.Forms.UserControl form, Position pos)
        {
            // The form must be non-null, because SetupSubscriptions attaches handlers to it
            // straight away. Calling Initialize twice on the same form would subscribe the
            // handlers twice.
            m_form = form;
            m_guid = uuid;
            m_title = title;
            m_pos = pos;
            SetupSubscriptions();
        }

        /// <summary>
        /// Called when the Control gets focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GotFocusHandler(object sender, System.EventArgs e)
        {
            HandleFocusChanged();
        }

        /// <summary>
        /// Called when the control lost focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void LostFocusHandler(object sender, System.EventArgs e)
        {
            HandleFocusChanged();
        }

        /// <summary>
        /// Called when the focus of a child control (including the window due to its closing) changes in a WPF control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void KeyBoardFocusChangedWithinEventHandler(object sender,
            System.Windows.DependencyPropertyChangedEventArgs e)
        {
            HandleFocusChanged();
        }

        /// <summary>
        /// Notify the Aero shell extension (EX) that focus on the desk band changed from or to the OLE caller: the RTC Eclipse Client 
        /// </summary>
        private void HandleFocusChanged()
        {
            //is the control there and hasn't been disposed
            if (!CheckFormValidity())
                return;

            //do not care if we don't know where is the toolbar
            if (m_SiteWrapper == null)
                return;

            // GetIUnknownForObject adds a COM reference. The Release at the end of this method
            // balances it, once the site has been told about the change.
            IntPtr ppDeskBand = IntPtr.Zero;
            try
            {
                //get the desk band entity pointer
                ppDeskBand = Marshal.GetIUnknownForObject(this);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, ex);
            }
            if (ppDeskBand == IntPtr.Zero)
                return;

            // The second argument to OnFocusChangeIS is 1 when the form or any of its children
            // holds focus, and 0 otherwise.
            if (!m_form.ContainsFocus)
            {
                // give focus back to AeroShell Toolbar
                m_SiteWrapper.Site.OnFocusChangeIS(ppDeskBand, 0);
            }
            else
            {
                // give focus to AeroShell Toolbar
                m_SiteWrapper.Site.OnFocusChangeIS(ppDeskBand, 1);
            }
            // decrement ref count of desk band point, so we're not responsible for leaking it.
            if (ppDeskBand != IntPtr.Zero)
                Marshal.Release(ppDeskBand);
        }

        /// <summary>
        /// Called by shell when asking the default size of the desk band
        /// </summary>
        /// <remarks>
        /// All values in px am being returned.
        /// </remarks>
        /// <param name="dwBandID"></param>
        /// <param name="dwViewMode"></param>
        /// <param name="pdbi"></param>
        public void GetBandInfo(uint dwBandID, uint dwViewMode, ref DESKBANDINFO pdbi)
        {
            // The minimum size is 10% of the current dimensions, truncated. For 290 x 100, that
            // gives 29 x 10. Because GetBandDimensions never returns less than 100, the minimum is
            // at least 10 x 10.
            POINTL ptl = GetBandDimensions();
            const double BandDefaultVerticalRatio = 0.1;
            double tempRatio = ptl.y * BandDefaultVerticalRatio;
            int BandDefaultHeight = (int)tempRatio;
            const double BandDefaultHorizontalRatio = 0.1;
            double tempWidthRatio = ptl.x * BandDefaultHorizontalRatio;
            int BandDefaultWidth = (int)tempWidthRatio;

            //does the tool bar ask for the desk band min size?
            if ((pdbi.dwMask & DBIM.DBIM_MINSIZE) == DBIM.DBIM_MINSIZE)
            {
                pdbi.ptMinSize = new POINTL(BandDefaultWidth, BandDefaultHeight); //return desk band's min width and height
            }

            //does the tool bar ask for the max size
            if ((pdbi.dwMask & DBIM.DBIM_MAXSIZE) == DBIM.DBIM_MAXSIZE)
            {
                // A maximum height of -1 lets the band grow to the full taskbar height.
                pdbi.ptMaxSize.y = -1; //-1 for DESKBANDINFO._MaxSize means that the max height of the band is the same as taskbar height.
            }

            //does the tool bar ask for the size can increase/decrease at one point
            if ((pdbi.dwMask & DBIM.DBIM_INTEGRAL) == DBIM.DBIM_INTEGRAL)
            {
                // An integral step of 1 lets the height change pixel by pixel.
                pdbi.ptIntegral.y = 1; //at this sample, we allow the desk band size vertically incremenet/decrement without step.
            }

            //asking for the default size of the band
            if ((pdbi.dwMask & DBIM.DBIM_ACTUAL) == DBIM.DBIM_ACTUAL)
            {
                // The actual size is the full measured area, not the 10% minimum.
                pdbi.ptActual = new POINTL(ptl.x, ptl.y);
            }

            //does the tool bar ask for the title of the desk band?
            if ((pdbi.dwMask & DBIM.DBIM_TITLE) == DBIM.DBIM_TITLE)
            {
                pdbi.wszTitle = m_title; //return desk band's title
            }

            //return desk band's behavior flags
            if ((pdbi.dwMask & DBIM.DBIM_MODEFLAGS) == DBIM.DBIM_MODEFLAGS)
            {
                //give the focus to the desk bandand to remove nag screen at toolbar close
                pdbi.dwModeFlags = DBIMF.DBIMF_VARIABLEHEIGHT | DBIMF.DBIMF_UNDELETEABLE;
            }
        }

        /// <summary>
        /// Called by the OLE caller when showing or hiding the desk band object
        /// </summary>
        /// <param name="fShow"></param>
        public void ShowDW(bool fShow)
        {
            // Show and hide requests that arrive before Initialize or after CloseDW are ignored.
            if (!CheckFormValidity())
                return;

            if (fShow)
                m_form.Show();
            else
                m_form.Hide();
        }

        /// <summary>
        /// Called by the OLE caller when closing the desk band object
        /// </summary>
        /// <param name="dwReserved"></param>
        public virtual void CloseDW(uint dwReserved)
        {
            if (!CheckFormValidity())
                return;

            // CleanUp has to run while m_form is still set, because RemoveSubscriptions
            // dereferences it. Disposing the form or nulling it first would make the
            // unsubscription fail.
            CleanUp();

            if (!m_form.IsDisposed)
            {
                m_form.Dispose();
                // After this, CheckFormValidity is false, so every other member of the interface
                // becomes a no-op or returns its "no form" value.
                m_form = null;
            }
        }

        /// <summary>
        /// Subscribes to the focus events of the form
        /// </summary>
        private void SetupSubscriptions()
        {
            m_form.GotFocus += new EventHandler(GotFocusHandler);
            m_form.LostFocus += new EventHandler(LostFocusHandler);
        }

        /// <summary>
        /// Unsubscribes from the focus events of the form
        /// </summary>
        private void RemoveSubscriptions()
        {
            m_form.GotFocus -= new EventHandler(GotFocusHandler);
            m_form.LostFocus -= new EventHandler(LostFocusHandler);
        }

        /// <summary>
        /// This is currently not called, be cautious.
        /// </summary>
        /// <param name="rectPtr"></param>
        /// <param name="punkToolbarSite"></param>
        /// <param name="fReserved"></param>
        public void ResizeBorderDW(IntPtr rectPtr, IntPtr punkToolbarSite, bool fReserved)
        {
            if (!CheckFormValidity())
                return;
            IntPtr rect = IntPtr.Zero;
            rect.Equals(rectPtr);
        }

        /// <summary>
        /// Called by OLE caller when asking window handle of the control
        /// </summary>
        /// <param name="phwnd"></param>
        public void GetWindow(out IntPtr phwnd)
        {
            // A zero handle is returned when there is no usable form. Reading Handle creates the
            // window if it does not exist yet.
            phwnd = IntPtr.Zero;
            //is the form there and not disposed
            if (CheckFormValidity())
            {
                phwnd = m_form.Handle;
            }
        }

        /// <summary>
        /// Do nothing ... not sure when this is called
        /// </summary>
        /// <param name="fEnterMode"></param>
        public void ContextSensitiveHelp(bool fEnterMode)
        {
        }

        /// <summary>
        /// Called when asking if the control has the focus
        /// </summary>
        /// <returns>HasFocus</returns>
        public long HasFocusIO()
        {
            //is the control there and hasn't been disposed
            if (!CheckFormValidity())
                return 1;

            // COM convention: 0 (S_OK) means the band has focus, and 1 (S_FALSE) means it does
            // not. A missing or disposed form reports no focus.
            return m_form.ContainsFocus ? 0 : 1;
        }

        /// <summary>
        /// Called when the toolbar needs to translate key stroke to a .NET message
        /// </summary>
        /// <param name="lpMsg">the key stroke message</param>
        /// <returns>result of translation</returns>
        public long TranslateAcceleratorIO(ref MSG lpMsg)
        {
            //is the form there and not disposed
            if (!CheckFormValidity())
                return 1;

            // The keystroke is translated and dispatched to the form's window here. Returning 0
            // tells the host it was handled, so the host does not process it again.
            User32.TranslateMessage(ref lpMsg);
            User32.DispatchMessageW(ref lpMsg);

            return 0;
        }

        /// <summary>
        /// Called when asking this control to activate itself
        /// </summary>
        /// <param name="fActivate">whether the control should be activated</param>
        /// <param name="pMsg">the message trigerring the activation</param>
        public void UIActivateIO(bool fActivate, ref MSG pMsg)
        {
            // Focus is only taken on activation; deactivation leaves focus where it is.
            if (fActivate.CompareTo(true) == 0 && CheckFormValidity())
                m_form.Focus(); //give focus to desk band according to MS behavior
        }

        /// <summary>
        /// Checks if the form field is still valid
        /// </summary>
        /// <returns>true (resp. false) if not null and not disposed (resp. either null or disposed)</returns>
        private bool CheckFormValidity()
        {
            // Every interface entry point goes through this check, because the host may call in
            // before Initialize or after CloseDW.
            return m_form != null && !m_form.IsDisposed;
        }

        /// <summary>
        /// Cleans up everything/all references so this object can be re-cycled
        /// </summary>
        private void CleanUp()
        {
            // Handlers are removed before the site is released, so a late focus event cannot reach
            // a disposed site.
            RemoveSubscriptions();

            if (m_SiteWrapper != null)
            {
                m_SiteWrapper.Dispose();
                m_SiteWrapper = null;
            }
        }

        #region IObjectWithSite interface

        /// <summary>
        /// Called to setup bi-directional communications with the hosting toolbar
        /// </summary>
        /// <param name="pUnkSite">the site (toolbar) hosting this component</param>
        public void SetSite(object pUnkSite)
        {
            // Any previous site wrapper is released before a new one is taken, so only one host is
            // referenced at a time. A null site therefore simply detaches this band from its host.
            if (m_SiteWrapper != null)
            {
                m_SiteWrapper.Dispose();
                m_SiteWrapper = null;
            }
            //do nothing if the site is either null or the hosting toolbar does not implement specific COM interfaces
            if (pUnkSite == null)
                return;

            // If wrapping fails, the error is traced and m_SiteWrapper stays null. Focus
            // notifications are then skipped, and the size falls back to the defaults.
            try
            {
                //Wrap the site with QIs.
                m_SiteWrapper = new SiteWrapper(pUnkSite);
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        /// <summary>
        /// Returns E_NOINTERFACE whenever there is no site or the site pointer is zero. No
        /// reference is handed out in those cases.
        /// </summary>
        public long GetSite(ref System.Guid riid, out IntPtr ppvSite)
        {
            ppvSite = IntPtr.Zero;
            //do nothing if we don't have the tool bar site
            if (m_SiteWrapper == null)
                return (long)EXPLORER_EXT_DESKBAND_HRESULT.E_NOINTERFACE;
            IntPtr pUnkTemp;
            int hr;
            IntPtr js = IntPtr.Zero;
            if (js.Equals(m_SiteWrapper.SitePtr))
                return (long)EXPLORER_EXT_DESKBAND_HRESULT.E_NOINTERFACE;

            // QueryInterface adds a reference on success, and that reference belongs to the caller
            // of GetSite. ppvSite receives whatever QueryInterface wrote, even when the result is
            // a failure.
            hr = Marshal.QueryInterface(m_SiteWrapper.SitePtr, ref riid, out pUnkTemp);
            ppvSite = pUnkTemp;
            if (hr != (int)EXPLORER_EXT_DESKBAND_HRESULT.S_OK)
                return (long)EXPLORER_EXT_DESKBAND_HRESULT.E_NOINTERFACE;

            return (long)EXPLORER_EXT_DESKBAND_HRESULT.S_OK;
        }

        #endregion

        /// <summary>
        /// calculates the current min and max size of the desk band area
        /// </summary>
        /// <returns>The width and height (in a RECT having top and left == 0)</returns>
        private POINTL GetBandDimensions()
        {
            // Both values stay 0 when there is no dock site or window handle, so the defaults
            // below apply.
            int bandWidth = 0;
            int bandHeight = 0;

            //let's assume the min size
            POINTL rtc = new POINTL();

            if ((m_SiteWrapper != null) && (m_SiteWrapper.DockSite != null))
            {
                IntPtr hwndClient = IntPtr.Zero;
                RECT rectCli = new RECT();

                m_SiteWrapper.DockSite.GetWindow(out hwndClient);
                if (hwndClient != IntPtr.Zero)
                {
                    //grab the client area of the hosting window
                    WinUser.GetClientRect(hwndClient, ref rectCli);
                    // Subtracting 10 and taking the absolute value keeps the result non-negative;
                    // a client width of 4 gives |4 - 10| = 6. Small results are then raised to
                    // DefaultWidth below.
                    bandWidth = Math.Abs((rectCli.right - rectCli.left) - 10); //remove scrollbar arrow width
                    bandHeight = Math.Abs((rectCli.bottom - rectCli.top) - 10); //remove the thick brown bar (it appears just below the desk band)
                }
            }
            // The band is never reported smaller than 100 x 100. For a 300 x 40 client area, the
            // raw values are 290 x 30, and the result is 290 x 100.
            rtc.x = bandWidth > DefaultWidth ? bandWidth : DefaultWidth;
            rtc.y = bandHeight > DefaultHeight ? bandHeight : DefaultHeight;
            return rtc;
        }


        public void GetClassId(IntPtr loc)
        {
            if (loc == IntPtr.Zero)
                return;

            // The identifier goes through its "B" string form and back, which yields an equal
            // Guid. ToByteArray gives the 16 bytes in the in-memory GUID layout that COM expects.
            // The caller must supply at least 16 writable bytes at loc.
            Guid myGuid = new Guid(GetGuid().ToString("B"));
            byte[] bytes = myGuid.ToByteArray();
            Marshal.Copy(bytes, 0, loc, bytes.Length);
        }
    }
}
