using System;
using System.Collections;
using System.IO;
using System.Text;

namespace com.ibm.team.foundation.core.io
{
    /// <summary>
    /// Path helpers that work on the text of a path and never throw for a path that is too long or
    /// holds characters the file system rejects. Both '\' and '/' count as separators; results use
    /// Path.DirectorySeparatorChar. Paths are compared without regard to case.
    /// 
    /// A relative path keeps its form: "a/./b/../c/" gives "a\c". A second path handed to Combine is
    /// always taken relative to the first one, so Combine("C:\s", "/a/b") gives "C:\s\a\b"; only a
    /// path with a drive ("D:\x") or a network share ("\\server\share") replaces the first one.
    /// </summary>
    public static class ResilientPath
    {
        private const string LongPathPrefix = @"\\?\";
        private const string LongUncPathPrefix = @"\\?\UNC\";

        /// <summary>
        /// Characters no Windows path may hold.
        /// </summary>
        private static readonly char[] InvalidPathChars = BuildInvalidPathChars();

        /// <summary>
        /// Characters no single file or folder name may hold (besides the invalid path
        /// characters).
        /// </summary>
        private static readonly char[] InvalidNameChars = { ':', '*', '?' };

        private static char[] BuildInvalidPathChars()
        {
            char[] chars = new char[32 + 4];
            for (int i = 0; i < 32; i++)
            {
                chars[i] = (char)i;
            }
            chars[32] = '"';
            chars[33] = '<';
            chars[34] = '>';
            chars[35] = '|';
            return chars;
        }

        private static bool IsSeparator(char c)
        {
            return c == '\\' || c == '/';
        }

        /// <summary>
        /// The length of the root of a normalized path: 3 for "C:\", 2 for "C:", 1 for "\" and the
        /// whole "\\server\share\" part of a network path; 0 for a relative path.
        /// </summary>
        private static int GetRootLength(string path)
        {
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                return path.Length >= 3 && IsSeparator(path[2]) ? 3 : 2;
            }
            if (path.Length >= 2 && IsSeparator(path[0]) && IsSeparator(path[1]))
            {
                // \\server\share\
                int index = 2;
                int separators = 0;
                while (index < path.Length)
                {
                    if (IsSeparator(path[index]))
                    {
                        separators++;
                        if (separators == 2)
                        {
                            return index + 1;
                        }
                    }
                    index++;
                }
                return path.Length;
            }
            if (path.Length >= 1 && IsSeparator(path[0]))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the normalized form of a path: separators are made uniform and single, "." and
        /// ".." segments are resolved, the long-path prefix and a trailing separator (except that
        /// of a root) are removed. Symbolic links are not resolved. Null and empty paths come back
        /// as they are.
        /// </summary>
        public static string GetResilientPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            if (path.StartsWith(LongUncPathPrefix, StringComparison.OrdinalIgnoreCase))
            {
                path = @"\\" + path.Substring(LongUncPathPrefix.Length);
            }
            else if (path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
            {
                path = path.Substring(LongPathPrefix.Length);
            }

            char separator = Path.DirectorySeparatorChar;
            int rootLength = GetRootLength(path);
            string root = path.Substring(0, rootLength).Replace('/', separator).Replace('\\', separator);
            bool unc = rootLength >= 2 && IsSeparator(path[0]) && IsSeparator(path[1]);
            if (unc)
            {
                // Keep the double separator of a network path, but make the rest single.
                root = new string(separator, 2) + CollapseSeparators(root.Substring(2), separator);
            }

            string[] segments = path.Substring(rootLength).Split('\\', '/');
            ArrayList kept = new ArrayList();
            foreach (string segment in segments)
            {
                if (segment.Length == 0 || segment == ".")
                {
                    continue;
                }
                if (segment == ".." && kept.Count > 0 && (string)kept[kept.Count - 1] != "..")
                {
                    kept.RemoveAt(kept.Count - 1);
                    continue;
                }
                if (segment == ".." && rootLength > 0)
                {
                    // Nothing is above a root.
                    continue;
                }
                kept.Add(segment);
            }

            StringBuilder result = new StringBuilder(root);
            for (int i = 0; i < kept.Count; i++)
            {
                if (i > 0 || (result.Length > 0 && !IsSeparator(result[result.Length - 1])))
                {
                    result.Append(separator);
                }
                result.Append((string)kept[i]);
            }
            if (unc && kept.Count == 0 && result.Length > 2 && IsSeparator(result[result.Length - 1]))
            {
                // "\\server\share\" is written without its last separator.
                result.Length--;
            }
            if (result.Length == 0 && segments.Length > 0 && path.Length > 0 && rootLength == 0)
            {
                // "." or "a/.." is the current folder.
                return ".";
            }
            return result.ToString();
        }

        private static string CollapseSeparators(string text, char separator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (IsSeparator(c))
                {
                    if (sb.Length == 0 || sb[sb.Length - 1] != separator)
                    {
                        sb.Append(separator);
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// True when the second path has a drive or is a network path, so that it stands on its
        /// own.
        /// </summary>
        private static bool HasVolume(string path)
        {
            return (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
                || (path.Length >= 2 && IsSeparator(path[0]) && IsSeparator(path[1]));
        }

        /// <summary>
        /// Joins two paths. Null is returned when either path is null. An empty path gives the
        /// other one. The second path is taken relative to the first one unless it has a drive or
        /// is a network path.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return null;
            }
            if (path2.Length == 0)
            {
                return GetResilientPath(path1);
            }
            if (path1.Length == 0 || HasVolume(path2))
            {
                return GetResilientPath(path2);
            }
            string first = GetResilientPath(path1);
            string second = path2.TrimStart('\\', '/');
            if (second.Length == 0)
            {
                return first;
            }
            if (IsSeparator(first[first.Length - 1]) || (first.Length == 2 && first[1] == ':'))
            {
                // A root such as "C:\" already ends with its separator.
                return GetResilientPath(first + second);
            }
            return GetResilientPath(first + Path.DirectorySeparatorChar + second);
        }

        /// <summary>
        /// Joins a parent and a name of a repository path with '/', e.g. "x/y" and "c.txt" give
        /// "x/y/c.txt". An empty parent gives the name.
        /// </summary>
        public static string CombineRepositoryPath(string parent, string name)
        {
            if (string.IsNullOrEmpty(parent))
            {
                return name;
            }
            if (string.IsNullOrEmpty(name))
            {
                return parent;
            }
            return parent.TrimEnd('\\', '/') + "/" + name.TrimStart('\\', '/');
        }

        /// <summary>
        /// Returns the folder part of a path: null for a null or empty path and for a root, an
        /// empty string for a single relative name.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            path = GetResilientPath(path);
            int rootLength = GetRootLength(path);
            if (rootLength == path.Length)
            {
                return null;
            }
            int index = path.Length - 1;
            while (index >= rootLength && !IsSeparator(path[index]))
            {
                index--;
            }
            if (index < rootLength)
            {
                return path.Substring(0, rootLength);
            }
            return path.Substring(0, index);
        }

        /// <summary>
        /// Returns the last name of a path, e.g. "C:\a\b.txt" gives "b.txt". Null stays null.
        /// </summary>
        public static string GetFileName(string path)
        {
            if (path == null)
            {
                return null;
            }
            int index = path.Length - 1;
            while (index >= 0 && !IsSeparator(path[index]) && !(index == 1 && path[1] == ':'))
            {
                index--;
            }
            return path.Substring(index + 1);
        }

        /// <summary>
        /// Returns the extension of the last name, with its dot, or an empty string. Null stays
        /// null.
        /// </summary>
        public static string GetExtension(string path)
        {
            string name = GetFileName(path);
            if (name == null)
            {
                return null;
            }
            int dot = name.LastIndexOf('.');
            if (dot < 0 || dot == name.Length - 1)
            {
                return string.Empty;
            }
            return name.Substring(dot);
        }

        /// <summary>
        /// Returns the last name of a path without its extension. Null stays null.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            string name = GetFileName(path);
            if (name == null)
            {
                return null;
            }
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>
        /// Returns the absolute, normalized form of a path; a relative path is taken relative to
        /// the current folder. Null stays null.
        /// </summary>
        public static string GetFullPath(string path)
        {
            if (path == null)
            {
                return null;
            }
            if (GetRootLength(path) == 0)
            {
                path = Combine(Environment.CurrentDirectory, path);
            }
            return GetResilientPath(path);
        }

        /// <summary>
        /// Returns the part of path below basePath, with its leading separator, e.g. "C:\s\a\b"
        /// below "C:\s" gives "\a\b". A path that is not below basePath comes back normalized.
        /// </summary>
        public static string GetRelativePath(string path, string basePath)
        {
            if (path == null || string.IsNullOrEmpty(basePath))
            {
                return GetResilientPath(path);
            }
            string full = GetResilientPath(path);
            string parent = GetResilientPath(basePath);
            if (Equals(full, parent))
            {
                return string.Empty;
            }
            if (!IsChildOf(full, parent))
            {
                return full;
            }
            return full.Substring(IsSeparator(parent[parent.Length - 1]) ? parent.Length - 1 : parent.Length);
        }

        /// <summary>
        /// Null when the path is null or holds characters no path may hold; otherwise whether the
        /// path starts at a root (a separator or a drive).
        /// </summary>
        public static bool? IsPathRooted(string path)
        {
            if (path == null || path.IndexOfAny(InvalidPathChars) >= 0)
            {
                return null;
            }
            return GetRootLength(path) > 0;
        }

        /// <summary>
        /// True when the path is a root only: "C:\", "C:", "\" or "\\server\share".
        /// </summary>
        public static bool IsDirectoryRoot(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string normalized = GetResilientPath(path.Trim());
            int rootLength = GetRootLength(normalized);
            return rootLength > 0 && rootLength == normalized.Length;
        }

        /// <summary>
        /// Compares two paths in their normalized forms, without regard to case. Two nulls are
        /// equal.
        /// </summary>
        public static bool Equals(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return path1 == null && path2 == null;
            }
            return string.Equals(GetResilientPath(path1), GetResilientPath(path2), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when child lies below parent (at any depth); a path is not its own child.
        /// </summary>
        public static bool IsChildOf(string child, string parent)
        {
            if (string.IsNullOrEmpty(child) || string.IsNullOrEmpty(parent))
            {
                return false;
            }
            string c = GetResilientPath(child);
            string p = GetResilientPath(parent);
            if (c.Length <= p.Length || !c.StartsWith(p, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // "C:\ab" is not below "C:\a", but everything below "C:\" is.
            return IsSeparator(p[p.Length - 1]) || IsSeparator(c[p.Length]);
        }

        /// <summary>
        /// True when path is parent itself or lies below it.
        /// </summary>
        public static bool IsSameOrChildOf(string path, string parent)
        {
            return Equals(path, parent) || IsChildOf(path, parent);
        }

        /// <summary>
        /// True when child lies directly in parent.
        /// </summary>
        public static bool IsDirectChildOf(string child, string parent)
        {
            return IsChildOf(child, parent) && Equals(GetDirectoryName(child), parent);
        }

        /// <summary>
        /// True when one of the two paths is the other one or lies below it.
        /// </summary>
        public static bool IsParentChildRelationship(string path1, string path2)
        {
            return IsSameOrChildOf(path1, path2) || IsChildOf(path2, path1);
        }

        /// <summary>
        /// True when one of the items (compared by their text) is the same path.
        /// </summary>
        public static bool Contains(IEnumerable paths, string path)
        {
            return Contains(paths, path, false);
        }

        /// <summary>
        /// True when one of the items (compared by their text) is the same path or, with
        /// includeChildren, when the path lies below one of them.
        /// </summary>
        public static bool Contains(IEnumerable paths, string path, bool includeChildren)
        {
            if (paths == null)
            {
                return false;
            }
            foreach (object item in paths)
            {
                string itemPath = item == null ? null : item.ToString();
                if (Equals(itemPath, path) || (includeChildren && IsChildOf(path, itemPath)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a file or a folder exists at the path. Never throws.
        /// </summary>
        public static bool Exists(string path)
        {
            return IsFile(path) || IsDirectory(path);
        }

        /// <summary>
        /// True when a folder exists at the path. Never throws.
        /// </summary>
        public static bool IsDirectory(string path)
        {
            if (!ValidatePath(path))
            {
                return false;
            }
            try
            {
                return Directory.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when a file exists at the path. Never throws.
        /// </summary>
        public static bool IsFile(string path)
        {
            if (!ValidatePath(path))
            {
                return false;
            }
            try
            {
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the path is not empty and every name in it is a valid file or folder name.
        /// </summary>
        public static bool ValidatePath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Trim().Length == 0 || path.IndexOfAny(InvalidPathChars) >= 0)
            {
                return false;
            }
            string normalized = GetResilientPath(path);
            int rootLength = GetRootLength(normalized);
            foreach (string segment in normalized.Substring(rootLength).Split('\\', '/'))
            {
                if (segment.IndexOfAny(InvalidNameChars) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the path is valid and names a file: it has a name and does not end with a
        /// separator.
        /// </summary>
        public static bool ValidateFilePath(string path)
        {
            if (!ValidatePath(path) || IsSeparator(path[path.Length - 1]))
            {
                return false;
            }
            string name = GetFileName(path);
            return !string.IsNullOrEmpty(name) && name != "." && name != "..";
        }

        /// <summary>
        /// True when the path is valid as a folder path.
        /// </summary>
        public static bool ValidateDirectoryPath(string path)
        {
            return ValidatePath(path);
        }

        /// <summary>
        /// True when the path is a valid path inside a repository workspace: not empty, with
        /// no drive and no invalid name in it, e.g. "/component/folder/file.txt".
        /// </summary>
        public static bool ValidateRepositoryPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.IndexOfAny(InvalidPathChars) >= 0)
            {
                return false;
            }
            foreach (string segment in path.Split('\\', '/'))
            {
                if (segment.IndexOfAny(InvalidNameChars) >= 0)
                {
                    return false;
                }
            }
            return path.Trim('\\', '/').Length > 0;
        }
    }
}
