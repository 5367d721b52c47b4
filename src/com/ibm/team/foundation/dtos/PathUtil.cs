/*
 * Extracts file names from slash paths, PathDTO segments and OS paths, joins segments into a
 * slash-led string, creates a uniquely named temporary directory, matches Windows-style absolute
 * paths against a pattern and checks whether a file can be opened exclusively; the static methods
 * share no state.
 */
using System;
using System.IO;
using System.Text;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// Helper class that contains utility methods for handling client paths
    /// </summary>
    public static class PathUtil
    {
        public static string GetFileNameFromWorkspacePath(string path)
        {
            // Only '/' counts as a separator, so "/proj/src/a.cs" gives "a.cs", a trailing slash
            // gives an empty string, and a path with no slash throws.
            int index = path.LastIndexOf('/');
            if (index == -1)
            {
                throw new ArgumentException(string.Format("Not a workspace path: {0}", path));
            }
            return path.Substring(index + 1);
        }

        public static string GetFileNameFromPath(PathDTO pathDTO)
        {
            string[] segments = pathDTO.Segments;
            if (segments.Length > 0)
            {
                // The last segment is returned as is; an empty array falls through to the throw
                // below.
                return segments[segments.Length - 1];
            }
            throw new ArgumentException("Path does not contain any segments");
        }

        public static string GetResourcePath(PathDTO pathDTO)
        {
            if ((pathDTO.Segments == null) || (pathDTO.Segments.Length == 0))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (string segment in pathDTO.Segments)
            {
                // Each segment gets a leading '/', so ["a","b"] gives "/a/b"; null or empty
                // segments return an empty string above.
                builder.Append(Path.AltDirectorySeparatorChar).Append(segment);
            }
            return builder.ToString();
        }

        public static string GetTemporaryDirectory()
        {
            string str = Path.Combine(Path.GetTempPath(), ".jazzcfa" + DateTime.Now.Ticks);
            int num = 0;
            string path = str;
            while (Directory.Exists(path) || File.Exists(path))
            {
                // The counter starts at 0, so if the name is taken, 0, then 1 and so on is
                // appended until a name with no directory or file is found.
                path = str + num++;
            }
            Directory.CreateDirectory(path);
            return path;
        }

        public static void CreateDirectory(DirectoryInfo info)
        {
            Directory.CreateDirectory(info.FullName);
        }

        public static bool IsValidAbsolutePath(string path)
        {
            // Accepts a drive letter and colon or a leading backslash, then a lone backslash or
            // backslash-led segments free of / : * ? < > " |; "C:\temp\a.txt" passes and "C:/temp"
            // fails.
            var regexp = new System.Text.RegularExpressions.Regex("^(([a-zA-Z]\\:)|(\\\\))(\\\\{1}|((\\\\{1})[^\\\\]([^/:*?<>\"|]*))+)$");
            return regexp.IsMatch(path);
        }

        public static bool IsFileLocked(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    // Any failure to open with no sharing counts as locked; a file that does not
                    // exist counts as unlocked.
                    FileStream stream1 = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    using (FileStream stream2 = stream1)
                    {
                        // file is not locked
                    }
                }
                catch
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetFileNameFromPath(string path)
        {
            return Path.GetFileName(path);
        }
    }
}
