/*
 * Hosts the pending changes WPF control as a COM-visible shell desk band inside a WinForms
 * container. The constructor builds the control and its container and subscribes to focus and
 * compare-editor events. Destroy or CloseDw undo this through Cleanup, which unsubscribes and then
 * disposes the control, container and site wrapper. Most shell calls check CheckFormValidity
 * first, so they do nothing once the container is gone. SetSite stores a PcSiteWrapper that focus
 * notifications, GetSite and band sizing depend on.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.explorer.extensions.deskband.resources;
using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.ui.explorer.controls;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.extensions.deskband
{
  [ComVisible(true), Guid("A51C606F-21B0-495C-BF4E-E2F9F83FD522")]
  public class PendingChangesExtn : IRTCPendingChangesExtnBridge
  {
    private PendingChangesBandControl _control;
    private WPFControlContainer _container;
    private PcSiteWrapper _siteWrapper;
    private const int DefaultHeight = 100;
    private const int DefaultWidth = 100;
    /// <summary>
    /// HRESULT values returned by GetSite.
    /// </summary>
    private const long S_OK = 0L;
    private const long E_NOINTERFACE = 0x80004002L;

    public PendingChangesExtn()
    {
      this._control = new PendingChangesBandControl(new PendingChangesBandInitialPage());
      this._control.SetHelpProvider(new WinExplorerPendingChangesHelpProvider());
      this._container = new WPFControlContainer(this._control);
      // These subscriptions, including one on a shared mediator instance, stay until Cleanup runs,
      // so Destroy or CloseDw must be called to detach them.
      this.SetupSubscriptions();
    }

    private string GetTitle()
    {
      return FileSystemUILibraryCommonResources.PendingChangesViewTitle;
    }

    public void Destroy()
    {
      this.Cleanup();
    }

    private void Cleanup()
    {
      // Runs before the fields are nulled, because RemoveFocusHandlers needs _container to detach
      // its handlers.
      this.RemoveSubscriptions();
      if (this._control != null)
      {
        this._control.Cleanup();
        this._control = null;
      }
      if (this._container != null)
      {
        this._container.Dispose();
        this._container = null;
      }
      if (this._siteWrapper != null)
      {
        this._siteWrapper.Dispose();
        this._siteWrapper = null;
      }
    }

    private void CompareEditorSet(object sender, CompareEditorSetEventArgs e)
    {
      SccWinExplorerInit.DefaultInstance.SetCompareEditor(e.externalCompareTool, e.externalCompareConfiguration);
    }

    private void GotFocusHandler(object sender, EventArgs e)
    {
      this.HandleFocusChanged(true);
    }

    private void LostFocusHandler(object sender, EventArgs e)
    {
      this.HandleFocusChanged(false);
    }

    #region IDeskBand Members

    public IntPtr GetWindow()
    {
      // Returns a zero handle once the container is disposing or disposed.
      if (!this.CheckFormValidity())
        return IntPtr.Zero;

      return this._container.Handle;
    }

    public void ShowDw(bool fShow)
    {
      if (!this.CheckFormValidity())
        return;

      if (fShow)
        this._container.Show();
      else
        this._container.Hide();
    }
    public virtual void CloseDw()
    {
      if (!this.CheckFormValidity())
        return;
      
      // Cleanup nulls _container, so a later CloseDw fails the validity check and does nothing.
      Cleanup();
    }
    public void GetBandInfo(uint dwBandId, uint dwViewMode, ref DESKBANDINFO pdbi)
    {
      // The minimum size is one tenth of the current size, e.g. a parent client area of 800x60
      // gives 790x100 after clamping, so the minimum becomes 79x10.
      POINTL pointl = this.GetBandDimensions();
      double d1 = (double) pointl.y*0.1;
      int height = (int) d1;
      double d2 = (double) pointl.x*0.1;
      int width = (int) d2;
      // Each DESKBANDINFO member is filled only when its mask bit is set (1 minimum, 2 maximum, 4
      // integral, 8 actual, 16 title, 32 mode flags).
      if (((int) pdbi.dwMask & 1) == 1)
        pdbi.ptMinSize = new POINTL(width, height);
      if (((int) pdbi.dwMask & 2) == 2)
        pdbi.ptMaxSize.y = -1;
      if (((int) pdbi.dwMask & 4) == 4)
        pdbi.ptIntegral.y = 1;
      if (((int) pdbi.dwMask & 8) == 8)
        pdbi.ptActual = new POINTL(pointl.x, pointl.y);
      if (((int) pdbi.dwMask & 16) == 16)
        pdbi.wszTitle = GetTitle();
      if (((int) pdbi.dwMask & 32) != 32)
        return;
      pdbi.dwModeFlags = 24U;
    }

    public void UIActivateIO(bool fActivate, ref MSG pMsg)
    {
      // Returns unless fActivate is true; deactivation does not move focus.
      if (fActivate.CompareTo(true) != 0)
        return;

      if (this.CheckFormValidity())
        this._container.Focus();
    }

    public long HasFocusIO()
    {
      if (!this.CheckFormValidity())
        return 1;

      // Returns 0 only while the container holds focus, and 1 otherwise or after disposal.
      return !this._container.ContainsFocus ? 1L : 0L;
    }

    public void TranslateAcceleratorIO(ref MSG lpMsg)
    {
      if (!this.CheckFormValidity())
        return;

      // Translates and dispatches the message directly, without checking whether the control
      // handles it as an accelerator.
      User32.TranslateMessage(ref lpMsg);
      User32.DispatchMessageW(ref lpMsg);
    }

    #endregion

    #region IDockingWindowSite Members

    public void SetSite(IInputObjectSite pUnkSite, object myDeskBand)
    {
      // The old wrapper is disposed before it is replaced, so a null site leaves no wrapper and
      // releases the previous references.
      if (this._siteWrapper != null)
      {
        this._siteWrapper.Dispose();
        this._siteWrapper = (PcSiteWrapper) null;
      }

      if (pUnkSite == null)
        return;

      try
      {
        // GetIUnknownForObject adds a COM reference, which PcSiteWrapper.Dispose releases. If
        // construction fails, the error is logged and the wrapper stays null.
        this._siteWrapper = new PcSiteWrapper(Marshal.GetIUnknownForObject(myDeskBand), pUnkSite);
      }
      catch (Exception e)
      {
        RTCTrace.Exception(e);
      }
    }

    /// <summary>
    /// Get Site implementation
    /// </summary>
    /// <param name="riid"> Interface guid to get</param>
    /// <param name="ppvSite">Site interface ptr</param>
    /// <retval>S_OK</retval>
    /// <retval>E_NOINTERFACE</retval>
    public long GetSite(ref Guid riid, out IntPtr ppvSite)
    {
      ppvSite = IntPtr.Zero;
      if (this._siteWrapper == null)
        return E_NOINTERFACE;

      IntPtr temp = IntPtr.Zero;
      int hr;
      if (temp.Equals(this._siteWrapper.SitePtr))
        return E_NOINTERFACE;
        
      // On success ppvSite holds a pointer with an added reference, which the caller must release.
      hr = Marshal.QueryInterface(this._siteWrapper.SitePtr, ref riid, out ppvSite);

      if (hr == 0)
        return S_OK;
      else
        return E_NOINTERFACE;
    }

    #endregion

    #region Private Methods

    private void HandleFocusChanged(bool hasFocus)
    {
      if (!this.CheckFormValidity())
        return;

      if (!hasFocus)
      {
        // A lost-focus event can come from one element while focus stays elsewhere in the band,
        // such as the hosted WPF control; the band then still reports focus to the site.
        hasFocus = this._container.ContainsFocus ||
          (this._container != null && this._container.WpfControl.IsFocused);
      }

      if (this._siteWrapper == null)
        return;

      // Tells the site 1 when the band has focus and 0 when it does not.
      this._siteWrapper.Site.OnFocusChangeIS(this._siteWrapper.DeskBand, !hasFocus ? 0 : 1);
    }

    private POINTL GetBandDimensions()
    {
      int width = 0;
      int height = 0;
      POINTL size = new POINTL();

      if (this._siteWrapper != null && this._siteWrapper.DockSite != null)
      {
        IntPtr hWndParent;
        RECT wndRect = new RECT();
        this._siteWrapper.DockSite.GetWindow(out hWndParent);
        if (hWndParent != IntPtr.Zero)
        {
          WinUser.GetClientRect(hWndParent, ref wndRect);
          // Subtracts 10 from each client dimension, e.g. 300x40 gives 290x30. Math.Abs turns a
          // client width of 4 into 6 rather than -6.
          width = Math.Abs((wndRect.right - wndRect.left) - 10);
          height = Math.Abs((wndRect.bottom - wndRect.top) - 10);
        }
      }

      // Both sides are raised to at least 100, so 290x30 becomes 290x100, and without a dock
      // window the size is 100x100.
      size.x = (width > 100) ? width : 100;
      size.y = (height > 100) ? height : 100;

      return size;
    }

    private bool CheckFormValidity()
    {
      if (this._container != null && !this._container.Disposing && !this._container.IsDisposed)
        return true;
      else
        return false;
    }

    private void SetFocusHandlers()
    {
      if (this._container == null)
        return;

      this._container.GotFocus += GotFocusHandler;
      this._container.LostFocus += LostFocusHandler;

      // Handlers go on both the WinForms container and the hosted WPF control, so a focus change
      // in either reaches HandleFocusChanged.
      if (this._container.WpfControl != null)
      {
        this._container.WpfControl.GotFocus += GotFocusHandler;
        this._container.WpfControl.LostFocus += LostFocusHandler;
      }
    }

    private void RemoveFocusHandlers()
    {
      if (this._container == null)
        return;

      this._container.GotFocus -= GotFocusHandler;
      this._container.LostFocus -= LostFocusHandler;

      if (this._container.WpfControl != null)
      {
        this._container.WpfControl.GotFocus -= GotFocusHandler;
        this._container.WpfControl.LostFocus -= LostFocusHandler;
      }
    }

    private void SetupSubscriptions()
    {
      SetFocusHandlers();
      CoreWinExplorerEventsMediator.DefaultInstance.CompareEditorSet += CompareEditorSet;
    }

    private void RemoveSubscriptions()
    {
      RemoveFocusHandlers();
      CoreWinExplorerEventsMediator.DefaultInstance.CompareEditorSet -= CompareEditorSet;
    }
    #endregion

  }

  /// <summary>
  /// Adds the desk band's IUnknown pointer to the base site wrapper. Dispose releases that pointer
  /// once and zeroes it, so a repeated Dispose does not release it again, then lets the base class
  /// dispose the site.
  /// </summary>
  internal sealed class PcSiteWrapper : SiteWrapper
  {
    private IntPtr _deskBand = IntPtr.Zero;

    public IntPtr DeskBand
    {
      get { return _deskBand; }
    }

    public PcSiteWrapper(IntPtr deskBand, object site)
      : base(site)
    {
      this._deskBand = deskBand;
    }

    public override void Dispose()
    {
      if (this._deskBand != IntPtr.Zero)
      {
        Marshal.Release(this._deskBand);
        this._deskBand = IntPtr.Zero;
      }

      base.Dispose();
    }
  }
}
