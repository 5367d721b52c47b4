/*
 * Exposes a COM bridge that shows an editable properties view for a single file selected in a
 * shell data object. SetPath stores how many paths the data object carries and the first path,
 * which IsValidCount and IsValidPath then check. CreateViewWindow builds a PropertiesContainer and
 * fills it through a non-blocking operation run, returning the result to the creating thread's
 * dispatcher. GetViewWindow, ApplyChanges and ClearChanges act only while that container exists
 * and is not disposed, and DestroyViewWindow or Cleanup disposes it.
 */
namespace com.ibm.team.explorer.extensions.propertysheet
{
	using System;
	using System.Collections.Generic;
	using com.ibm.team.explorer.extensions.common;
	using com.ibm.team.explorer.extensions.utils;
	using com.ibm.team.explorer.scm;
	using com.ibm.team.explorer.scm.data;
	using com.ibm.team.foundation.core.io;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.scm.ui;
	using com.ibm.team.scm.ui.jazzproperties;

	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("E0F1E2EE-5AAC-4364-9BD3-11A41A6CCCC4")]
	[global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPropertySheetBridge
	{
		void SetPath(IDataObject path);
		bool IsValidCount();
		bool IsValidPath();
		IntPtr GetViewWindow();
		void CreateViewWindow();
		void DestroyViewWindow();
		void ApplyChanges();
		void ClearChanges();
		void Cleanup();
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("490F5637-264F-4C90-9E4A-A466A02DCDE0")]
	public class PropertySheetBridge : IPropertySheetBridge
	{
		private int m_pathCount;
		private String m_path = String.Empty;
		private PropertiesContainer m_Container;

		public PropertySheetBridge()
		{
		}

		///////////////////////////////////////////////////////////////////////
		//  IPropertySheetBridge  ////////////////////////////////////////////
		public void SetPath(IDataObject obj)
		{
			List<string> paths = DataObjectUtils.GetPaths(obj);
			m_pathCount = paths.Count;
			// The count is always updated, but m_path keeps its earlier value when there is no
			// path or the first one is empty.
			if (paths.Count > 0 && !String.IsNullOrEmpty(paths[0]))
			{
				m_path = paths[0];
			}
		}

		public Boolean IsValidCount()
		{
			// True only for exactly one path, so 0 or 2 selected items both give false.
			if (m_pathCount == 0 || m_pathCount > 1) {return false;}
			else {return true;}
		}

		public Boolean IsValidPath()
		{
			FileItem fileItem = new FileItem(m_path);
			bool isInSandbox = ScmWinExplorerUtils.IsInCurrentSandbox(m_path);
			// The path must be in the current sandbox and also be either shared or ignored.
			return isInSandbox && (fileItem.SyncInfo.Shared || fileItem.SyncInfo.Ignored);
		}

		public IntPtr GetViewWindow()
		{
		    // Returns a zero handle before CreateViewWindow or after the container is disposed.
		    if (!IsFormValid()) {return IntPtr.Zero;}			
			return m_Container.Handle;
		}
		
		public void CreateViewWindow()
		{
			SetPropertiesContainer(m_path, true);
		}

		public void DestroyViewWindow()
		{
			if (IsFormValid()) {m_Container.Dispose();}
			// Cleared even when already disposed, so every later call sees no container.
			m_Container = null;
		}

		public void ApplyChanges()
		{
			if (IsFormValid()) {m_Container.ApplyChanges();}
		}

		public void ClearChanges()
        {
            if (IsFormValid()) {m_Container.ClearChanges();}
		}
		
		public void Cleanup()
		{
			DestroyViewWindow();
		}

		private Boolean IsFormValid()
		{
			if (m_Container != null && !m_Container.IsDisposed) {return true;}			
			else {return false;}
		}

		private void SetPropertiesContainer(string resourcePath, bool computeFully)
		{
			// Captured on the calling thread before Run so the completion callback can Invoke back
			// onto it.
			var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
			m_Container = new PropertiesContainer();
			var container = m_Container;
			// Declared outside the work lambda so the completion callback can hand the same
			// provider to SetChildContent; it stays null if the work throws before creating it.
			var extenderProvider = (BasicResourceExtenderProvider)null;

			var runner = new OperationRunner<string, AbstractResourceExtender>(m_Container);
			runner.CanCancel = false;
			runner.IsBlocking = false;
			runner.Run((path, monitor) =>
			{
				try
				{
					var pathName = ResilientPath.GetFileName(resourcePath);
					monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmUILibraryCommonMessages.GETTING_RESOURCE_PROPERTIES, pathName), 100);
					// Progress totals 100 units: 20 here and 80 once the extender exists.
					monitor.Worked(20);
					
					extenderProvider = new BasicResourceExtenderProvider(computeFully);

					var extender = extenderProvider.CreateExtender(resourcePath, PROPERTIES_EDIT_MODE.EDIT);

					monitor.Worked(80);

					return extender;
				}
				finally
				{
					monitor.Done();
				}
			},
			resourcePath,
			(path, extender, isCancelled, exp) =>
			{
				if (isCancelled) return;

				dispatcher.Invoke(new System.Threading.ThreadStart(delegate
				{
					// Drops a stale result when the window was destroyed, or replaced by a later
					// CreateViewWindow, after this run began.
					if (container != m_Container || !IsFormValid()) return;
					container.SetChildContent(extenderProvider, extender);
					// A failed run shows its error in the container, which also logs it.
					if (exp != null) container.ShowUnhandledException(exp.Message, exp);
				}));
			});

		}
	}
}
