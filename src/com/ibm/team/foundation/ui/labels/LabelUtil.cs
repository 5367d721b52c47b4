using System.Text;
using System.IO;

namespace com.ibm.team.foundation.ui.labels
{
    /// <summary>
    /// Utility methods for manipulating names used as labels in the UI. 
    /// </summary>
    public static class LabelUtil
    {
        /// <summary>
        /// Preserve accelerator characters. 
        /// WPF interprets a single _ as an access key marker. Underscores are doubled so that
        /// they are shown as part of the label instead of being interpreted as accelerator keys.
        /// </summary>
        /// <param name="label">New label text for control</param>
        /// <returns>Label text with every _ doubled.</returns>
        public static string PreserveAcceleratorCharacter(string label)
        {
            // Null and empty labels are returned unchanged.
            if (label != null && label.Length > 0)
            {
                var sb = new StringBuilder(label);
                // This capacity covers the worst case of a label made only of underscores.
                sb.Capacity = label.Length * 2;
                // Each insertion shifts later characters right, and this offset keeps positions
                // aligned with the original string. For example, a_b_c becomes a__b__c.
                var inserted = 0;
                for (var i = 0; i < label.Length; ++i)
                {
                    var c = label[i];
                    if (c == '_')
                    {
                        sb.Insert(i + inserted, '_'); // duplicate this character so we don't lose it in WPF AccessKey handling
                        ++inserted;
                    }
                }
                return sb.ToString();
            }

            return label;
        }

        /// <summary>
        /// Returns the first line of the given text, with "..." after it when lines follow, so
        /// that a multi-line comment fits a single-line label. Null and empty text are returned
        /// unchanged.
        /// </summary>
        public static string TruncateToSingleLine(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            int end = text.IndexOfAny(new char[] { '\r', '\n' });
            return end < 0 ? text : text.Substring(0, end) + "...";
        }

        /// <summary>
        /// Returns the given string with the RTC Control Characters Replaced by whitespace.
        /// </summary>
        public static string RemoveControlCharacters(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // The builder is created lazily on the first control character, so a string
                // without one is returned as the same instance. Each control character becomes
                // exactly one space, which preserves length and indexes; a TAB b becomes a space
                // b.
                var buffy = default(StringBuilder);
                for (var i = 0; i < s.Length; ++i)
                {
                    var c = s[i];
                    if (char.IsControl(c))
                    {
                        if (buffy == null)
                        {
                            buffy = new StringBuilder(s);
                        }
                        buffy[i] = ' ';
                    }
                }
                if (buffy != null)
                {
                    return buffy.ToString();
                }
            }
            return s;
        }


        /// <summary>
        /// Wrapper method for the AddLRMinFilePath(string path, char PathSeparator) overload
        /// which uses the alternate directory separator character by default.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string AddLRMinFilePath(string path)
        {
            if (path != null)
            {
                // Path.AltDirectorySeparatorChar is '/' on Windows.
                return AddLRMinFilePath(path,Path.AltDirectorySeparatorChar);
            }
            return path;
        }

        /// <summary>
        /// Takes a path with valid path seperators and inserts a U+200E LRM (Left to Right Mark Character)
        /// between each path portion and puts a path seperator at the end. This allows a path seperator
        /// to be the first items in a string and have it be rendered correctly in a right to left language
        /// context.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="PathSeparator"></param>
        /// <returns></returns>
        public static string AddLRMinFilePath(string path, char PathSeparator)
        {
            char[] pathSeperators = { PathSeparator, '\0' };

            if (path == null)
            {
                return null;
            }

            // NUL also splits, so a NUL in the path comes out as PathSeparator. For example, a/b
            // becomes a LRM / b LRM, and /x becomes LRM / x LRM.
            string[] paths = path.Split(pathSeperators);
            string resultString = null;
            foreach (string p in paths)
            {
                resultString += p + '\u200E' + pathSeperators[0];
            }

            if (resultString != null)
            {
                resultString = resultString.TrimEnd(pathSeperators);
            }

            return resultString;
        }


    }

}
