using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.workitem.client.util
{
    /// <summary>
    /// Where the work item client keeps files on disk: the icons it fetched from the repositories.
    /// </summary>
    public static class WorkItemPathUtility
    {
        private const string ICON_FOLDER = "WorkItemIcons";

        /// <summary>
        /// The folder of the fetched icons, in the user's application data folder.
        /// </summary>
        public static string GetIconFolder()
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return Path.Combine(Path.Combine(appData, ClientEnvironment.CurrentApplicationPreferencesStore.ApplicationDataFolder), ICON_FOLDER);
        }

        /// <summary>
        /// The file an icon address is kept in: one file for each address, named by the address's
        /// hash and keeping its extension (e.g. .gif). The file need not exist yet.
        /// </summary>
        public static string GetFilePathFromIconURL(string iconURL)
        {
            string extension = string.Empty;
            string path = iconURL;
            int query = path.IndexOfAny(new char[] { '?', '#' });
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            int dot = path.LastIndexOf('.');
            if (dot >= 0 && dot > path.LastIndexOf('/') && path.Length - dot <= 5)
            {
                extension = path.Substring(dot).ToLowerInvariant();
            }

            StringBuilder name = new StringBuilder();
            using (SHA1 sha = SHA1.Create())
            {
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(iconURL)))
                {
                    name.Append(b.ToString("x2"));
                }
            }
            return Path.Combine(GetIconFolder(), name.ToString() + extension);
        }
    }
}
