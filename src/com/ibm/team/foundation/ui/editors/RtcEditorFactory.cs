using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using System;
using System.Diagnostics;
using System.Globalization;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.editors
{
	[Guid("017fc19a-2606-4c8f-8f51-1340396be746")]
	public sealed class RtcEditorFactory : IVsEditorFactory, IDisposable
	{
		/// <summary>
		/// Must match the Guid attribute above; it is reused as the command UI guid and as the
		/// class id that documents report.
		/// </summary>
		public static string guidString = "017fc19a-2606-4c8f-8f51-1340396be746";
		private ServiceProvider vsServiceProvider;

		public RtcEditorFactory()
		{
			RTCTrace.Msg(TraceLevel.Info,String.Format(CultureInfo.CurrentCulture,"Entering {0} constructor",this.ToString()));
		}

		#region IVsEditorFactory Members
		
		public void Dispose()
		{
			if (this.vsServiceProvider != null)
			{
				this.vsServiceProvider.Dispose();
			}
		}

		/// <summary>
		/// Must be called before GetService, which otherwise dereferences a null provider.
		/// </summary>
		public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
		{
			// This method will be called to give us a place to site ourselves.
			this.vsServiceProvider = new ServiceProvider(psp);

			// Return S_OK
			return 0;
		}

		public object GetService(Type serviceType)
		{
			return this.vsServiceProvider.GetService(serviceType);
		}

		/// <summary>
		/// Only the primary view is supported, and it is reported with a null physical view name.
		/// </summary>
		public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
		{
			pbstrPhysicalView = null;
			// primary view uses NULL as pbstrPhysicalView
			if(VSConstants.LOGVIEWID_Primary == rguidLogicalView)
				return VSConstants.S_OK;

			// you must return E_NOTIMPL for any unrecognized rguidLogicalView values
			return VSConstants.E_NOTIMPL;
		}

		public int Close()
		{
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Both out pointers refer to one pane object, which acts as document view and document
		/// data at once.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid, IntPtr punkDocDataExisting, out IntPtr ppunkDocView, out IntPtr ppunkDocData, out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
		{
			RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Entering {0} CreateEditorInstace()", this.ToString()));
			// Initialize to null
			ppunkDocView = IntPtr.Zero;
			ppunkDocData = IntPtr.Zero;
			pguidCmdUI = new Guid(RtcEditorFactory.guidString);
			pgrfCDW = 0;
			pbstrEditorCaption = null;

			// Validate inputs
			if((grfCreateDoc & (VSConstants.CEF_OPENFILE | VSConstants.CEF_SILENT)) == 0)
			{
				return VSConstants.E_INVALIDARG;
			}
			
			// When document data already exists nothing is created, both pointers stay zero, and
			// S_OK is still returned.
			if(punkDocDataExisting != IntPtr.Zero)
			{
				// The doc data already exists, the only reason
				// why we're being called is because the view 
				// is still open when the doc data got closed,
				// or the document is being reloaded.
				//
			}
			else
			{
				RtcEditorPane pane=new RtcEditorPane();
				
				// Each GetIUnknownForObject call adds a COM reference that the caller is
				// responsible for releasing.
				ppunkDocView = Marshal.GetIUnknownForObject(pane);
				ppunkDocData = Marshal.GetIUnknownForObject(pane);
			}

			// Return S_OK

			return VSConstants.S_OK;
		}

		#endregion
    }



}
