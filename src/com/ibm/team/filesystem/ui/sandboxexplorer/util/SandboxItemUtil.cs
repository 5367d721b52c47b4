/*
 * Maps sandbox item paths to canonical form by resolving symbolic links relative to a sandbox, and
 * reports through an out flag whether resolution changed the path. Every overload ends in
 * GetCanonicalPath(path, sandbox, out flag) or returns the handle's FullName directly. Overloads
 * without a sandbox argument use the client's current sandbox.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer.util
{
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.common.wrappers;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.scm.ui.util;

    /// <summary>
    /// This is a class to contain utilities related to sandbox viewers and working with SandboxItemWrappers inside of
    /// those viewers.
    /// </summary>
    public class SandboxItemUtil
    {
        public static string GetCanonicalPath(SandboxItemWrapper wrapper, out bool targetWithinSandbox)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            return GetCanonicalPath(wrapper, sandbox, out targetWithinSandbox);
        }

        public static string GetCanonicalPath(SandboxItemWrapper wrapper, string sandbox, out bool targetWithinSandbox)
        {
            targetWithinSandbox = true;
            // Only items with a symbolic-link parent are resolved; any other item returns FullName
            // as it is, with the flag left true.
            if (wrapper.HasSymlinkParent)
            {
                string path = wrapper.Handle.FullName;
                return GetCanonicalPath(path, sandbox, out targetWithinSandbox);
            }
            else
            {
                return wrapper.Handle.FullName;
            }
        }

        public static string GetCanonicalPath(string path, out bool targetWithinSandbox)
        {
            string sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            return GetCanonicalPath(path, sandbox, out targetWithinSandbox);
        }

        public static string GetCanonicalPath(SandboxItemWrapper wrapper, string sandbox)
        {
            // Overloads without the out parameter discard the flag.
            bool target;
            return GetCanonicalPath(wrapper, sandbox, out target);
        }

        public static string GetCanonicalPath(string path, string sandbox)
        {
            bool target;
            return GetCanonicalPath(path, sandbox, out target);
        }

        public static string GetCanonicalPath(string path, string sandbox, out bool targetWithinSandbox)
        {
            string canonicalPath = SymbolicLinkUtil.GetCanonicalPath(path, sandbox);
            // The flag is true exactly when the resolved path differs from the input under
            // ResilientPath.Equals; a path that comes back unchanged gives false.
            targetWithinSandbox = !ResilientPath.Equals(path, canonicalPath);
            return canonicalPath;
        }
    }
}
