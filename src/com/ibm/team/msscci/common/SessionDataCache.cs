/*
 * Holds per-session state for the host application: a process id, project data, a callback data
 * value and an optional native callback pointer. The OptNameChangeProcPfn setter turns that
 * pointer into a callable delegate, or null for IntPtr.Zero. ApplicationName and ClientHWnd are
 * static, so all instances share them, and Reset clears them. SandboxPath is not stored; each read
 * asks the default filesystem client.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.msscci.common.@internal
{
	public class SessionDataCache
	{
		public int HostApplicationProcessId { get; set; }
		public ProjectDataCache ProjectData { get; set; }
		public static string SandboxPath { get { return FilesystemClient.DefaultInstance.CurrentSandbox; } }
		public int OptNameChangeProcData { get; set; }
		private MsScciTypes.OptNameChangePfn m_optNameChangeProc;
		private IntPtr m_optNameChangeProcPfn = IntPtr.Zero;

		public MsScciTypes.OptNameChangePfn OptNameChangeProc { get { return m_optNameChangeProc; } }

		public IntPtr OptNameChangeProcPfn
		{
			get
			{
				return m_optNameChangeProcPfn;
			}
			set
			{
				m_optNameChangeProcPfn = value;
				if (!IntPtr.Zero.Equals(m_optNameChangeProcPfn))
				{
					// Marshal.GetDelegateForFunctionPointer wraps the unmanaged pointer once, so
					// callers of OptNameChangeProc get a managed delegate.
					m_optNameChangeProc = (MsScciTypes.OptNameChangePfn) Marshal.GetDelegateForFunctionPointer(m_optNameChangeProcPfn, typeof(MsScciTypes.OptNameChangePfn));
				}
				else
				{
					m_optNameChangeProc = null;
				}
			}
		}
		public static string ApplicationName { get; set; }
		public static IntPtr ClientHWnd { get; set; }

		public SessionDataCache()
		{
			m_optNameChangeProc = null;
			m_optNameChangeProcPfn = IntPtr.Zero;
			HostApplicationProcessId = 0;
			ProjectData = null;
			OptNameChangeProcData = 0;
			// Going through the property runs the setter's zero branch, so the delegate and
			// pointer are cleared together.
			OptNameChangeProcPfn = IntPtr.Zero;
		}
		/// <summary>
		/// Only the static members are cleared; per-instance state is left as it is.
		/// </summary>
		public static void Reset()
		{
			ApplicationName = null;
			ClientHWnd = IntPtr.Zero;
		}
	}
}
