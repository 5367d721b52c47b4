using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Permissions;
using System.Security;
using Microsoft.Win32.SafeHandles;
using com.ibm.team.filesystem.ui;
using System.IO;

namespace com.ibm.team.scm.ui.util
{
	/// <summary>
	/// Utility methods to deal with symbolic links.  
	/// </summary>
	public class SymbolicLinkUtil
	{

		private const UInt32 FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000;
		private const UInt32 FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;

		private const UInt32 FSCTL_GET_REPARSE_POINT = 0x900A8;
		private const UInt32 IO_REPARSE_TAG_SYMLINK = 0xA000000C;
		/// <summary>
		/// Passed as the output size to DeviceIoControl, so REPARSE_DATA_BUFFER is expected to be
		/// at least this large.
		/// </summary>
		private const int MAXIMUM_REPARSE_DATA_BUFFER_SIZE = 16 * 1024;

		/// <summary>
		/// Utility function to find the target of a symbolic link. This function does not directly check if the file is a symbolic link
		/// using the method "IsSymlink". It is advisable to call this function only after this method returns true. If not, using
		/// this method as a determinant of a file being a symbolic link would be incorrect as this method may return a valid string for
		/// non symbolic link files as well.
		/// </summary>
		/// <param name="path"> The path of the symbolic link </param>
		/// <returns> The target of the symbolic link if it was able to generate it successfully, null otherwise.</returns>
		public static string FindTargetForSymlink(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				//  Open a handle to the file. Setting the FILE_FLAG_OPEN_REPARSE_POINT flag ensures that if the file 
				//  actually is a reparse point we get a handle to the file and not that which it might point to
				IntPtr handle = Win32.CreateFile(path,
				   FileAccess.Read,
				   FileShare.ReadWrite,
				   0,
				   FileMode.Open,
				   FILE_FLAG_OPEN_REPARSE_POINT | FILE_FLAG_BACKUP_SEMANTICS,
				   
				   IntPtr.Zero);

				//  Check that the handle is valid, if it isn't this file is not a reparse point and we've failed
				int errorCode = Marshal.GetLastWin32Error();
				// Validity is judged from the last Win32 error rather than the returned handle
				// value.
				if (errorCode != (int)Win32.Error.SUCCESS)
				{
					RTCTrace.Msg(TraceLevel.Info, "FindTargetForSymlink:: Failed to open file " + path + " : errorcode " + errorCode);
					Win32.CloseHandle(handle);
					return null;
				}
				//  Allocate the buffer for the reparse tag (16k is a safe buffer size)
				UInt32 bytesReturned;
				REPARSE_DATA_BUFFER reparseBuffer = new REPARSE_DATA_BUFFER();

				//  Get the reparse tag
				bool reparseResult = Win32.DeviceIoControl(handle,
						   FSCTL_GET_REPARSE_POINT,
						   IntPtr.Zero,
						   0,
						   out reparseBuffer,
						   MAXIMUM_REPARSE_DATA_BUFFER_SIZE,
						   out bytesReturned,
						   IntPtr.Zero);

				//  We're done with the file so close the handle
				Win32.CloseHandle(handle);

				// Read after CloseHandle, so the recorded error may come from that call rather
				// than DeviceIoControl.
				errorCode = Marshal.GetLastWin32Error();
				if (errorCode != (int)Win32.Error.SUCCESS)
				{
					RTCTrace.Msg(TraceLevel.Info, "FindTargetForSymlink:: Failed to get Reparse Data Buffer for file " + path + " : errorcode " + errorCode);
					return null;
				}

				// Non-symlink reparse points, such as other tags, yield null.
				if (reparseResult == true && reparseBuffer.ReparseTag == IO_REPARSE_TAG_SYMLINK)
				{
					// m_Offset*2 because m_Offset represents the offset in BYTES whereas we need it in in char obviously.
					// m_Length*2 for the same reasons as above. Note we need the +2 for the first offset since we need to make
					// up for that extra \?? at the beginning of the symlink
					return new string(reparseBuffer.ReparseTarget, (reparseBuffer.PrintNameOffset / 2) + 2, reparseBuffer.PrintNameLength / 2);
				}
			}
			return null;
		}

		public static bool IsPathSymlink(string path)
		{
			if (Directory.Exists(path))
			{
				try
				{
					// On an existing directory CreateDirectory returns its info without creating
					// anything.
					DirectoryInfo dir = Directory.CreateDirectory(path);
					FileAttributes attr = dir.Attributes;
					return (attr & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
				}
				catch (Exception e)
				{
					RTCTrace.Msg(TraceLevel.Info, "Failed to open/create directory to check if it is a symlink: " + e);
					// Rethrown after logging; callers such as GetSymlinkParent see the exception.
					throw e;
				}
			}
			else if (File.Exists(path))
			{
				try
				{
					FileAttributes attr = File.GetAttributes(path);
					return (attr & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
				}
				catch (Exception e)
				{
					RTCTrace.Msg(TraceLevel.Info, "Failed to open/create file to check if it is a symlink: " + e);
					throw e;
				}
			}

			// Nonexistent paths are not symlinks.
			return false;
		}

		/// <summary>
		/// Searches for the longest subpath within the sandbox which is a symlink
		/// </summary>
		/// <param name="path">Candidate path</param>
		/// <param name="sandbox">sandbox</param>
		/// <param name="symlinkParent">the symlink parent to return</param>
		/// <returns>true if there is a symlink parent</returns>
		public static bool GetSymlinkParent(string path, string sandbox, out string symlinkParent)
		{
			symlinkParent = null;
			if (!Directory.Exists(path))
			{
				// A file path starts the search at its containing folder.
				path = ResilientPath.GetDirectoryName(path);
			}
			// Walks upward and returns the nearest (longest) symlinked ancestor still within the
			// sandbox; stops at the sandbox root.
			while (!string.IsNullOrEmpty(path) && ResilientPath.IsSameOrChildOf(path, sandbox))
			{
				if (IsPathSymlink(path))
				{
					symlinkParent = path;
					return true;
				}
				path = ResilientPath.GetDirectoryName(path);
			}
			return false;
		}

		/// <summary>
		/// Finds the symlink parent file and if its target is in sandbox
		/// </summary>
		/// <param name="path"></param>
		/// <param name="sandbox"></param>
		/// <param name="targetPath">out the target path</param>
		/// <returns>true if the symlink file is found and its target is in sandbox</returns>
		public static bool HasSymlinkTargetWithinSandbox(string path, string sandbox, out string targetPath)
		{
			string symlinkTargetPath = FindTargetForSymlink(path);
			// we found a symlink, and the target is inside the sandbox
			targetPath = null;
			if (symlinkTargetPath != null)
			{
				// check whether the target path is relative
				bool? isAbsolutePath = ResilientPath.IsPathRooted(symlinkTargetPath);
				// IsPathRooted may return null; that case returns false with targetPath null.
				if (isAbsolutePath.HasValue && isAbsolutePath.Value)
				{
					targetPath = symlinkTargetPath;
					// if target absolute path, check whether the target is inside the client sandbox
					return ResilientPath.IsSameOrChildOf(targetPath, sandbox);

				}
				// possible relative path
				else if (isAbsolutePath.HasValue && !isAbsolutePath.Value)
				{
					string symlinkDirName = ResilientPath.GetDirectoryName(path);
					// Relative targets resolve against the link's own folder, e.g. link C:\s\a\lnk
					// with target ..\b gives C:\s\b.
					targetPath = ResilientPath.GetFullPath(ResilientPath.Combine(symlinkDirName, symlinkTargetPath));
					// if target is relative path, check whether the target is inside the client sandbox
					return ResilientPath.IsSameOrChildOf(targetPath, sandbox);
				}
				// absolutePath is null, send FALSE
			}
			return false;
		}

		/// <summary>
		/// resolve the canonical path from a symlinkPath by relpacing the symlink portion of the path with targetFolder
		/// </summary>
		/// <param name="path">The canonical path</param>
		/// <param name="symlinkFolder">symlink folder containing the file</param>
		/// <param name="targetFolder">target folder which the symlink folder links</param>
		/// <returns>the canonical path</returns>
		public static string GetRealPathForFileInSymlinkFolder(string path, string symlinkFolder, string targetFolder)
		{
			if (symlinkFolder != null && targetFolder != null)
			{
				// Example: path C:\s\lnk\f.txt, folder C:\s\lnk, target C:\s\real gives
				// C:\s\real\f.txt.
				string filename = ResilientPath.GetRelativePath(path, symlinkFolder);
				return ResilientPath.Combine(targetFolder, filename);
			}

			return path;
		}

		public static string GetCanonicalPath(string path, string sandbox)
		{

			string definitivePath;
			string targetPath;
			bool folderIsValidSymLink = GetSymlinkParent(path, sandbox, out targetPath);
			// if folder is a valid symlink location verify the targetPath to determine the canonical path
			if (folderIsValidSymLink && HasSymlinkTargetWithinSandbox(targetPath, sandbox, out definitivePath))
			{
				definitivePath = GetRealPathForFileInSymlinkFolder(path, targetPath, definitivePath);
				return definitivePath;
			}
			return path;
		}

		/// <summary>
		/// Resolve a list of paths to the path where the symlink resolves
		/// </summary>
		public static List<string> GetCanonicalPath(IList<string> paths, string sandbox)
		{
			List<String> canonPaths = new List<string>(paths.Count);
			foreach (string path in paths)
			{
				canonPaths.Add(GetCanonicalPath(path, sandbox));
			}
			return canonPaths;
		}

		public static string GetCanonicalPath(string path, string sandbox, out bool targetWithinSandbox)
		{
			string definitivePath = GetCanonicalPath(path, sandbox);
			// True only when resolution changed the path, i.e. a symlink parent resolved to a
			// target inside the sandbox.
			targetWithinSandbox = !ResilientPath.Equals(path, definitivePath);
			return definitivePath;
		}

		public static bool CanWorkInspiteOfSymlinkParent(string sandbox, string path, bool hasSymlinkParent)
		{
			// you have a symlink parent
			if (hasSymlinkParent)
			{
				// find out the canonicalPath for the path with symlink parent
				bool targetIsWithinSandbox;
				string finalPathForSyncingIntoDisk = GetCanonicalPath(path, sandbox, out targetIsWithinSandbox);
				// the canonical final path must resolve inside the sandbox
				if (!targetIsWithinSandbox || !ResilientPath.IsSameOrChildOf(finalPathForSyncingIntoDisk, sandbox))
				{
					return false;
				}
			}
			// or you don't get a symlink parent, do your job
			return true;
		}
	}
}
