using System;
using System.IO;
using System.Net;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.workitem.client.util;

namespace com.ibm.team.workitem.client.internalimpl
{
    /// <summary>
    /// Fetches the icons of work item attributes (types, states, priorities...) from the
    /// repository and keeps them on disk, so that the UI can show them from a local file.
    /// </summary>
    public class ImageContentClient
    {
        private static readonly ImageContentClient instance = new ImageContentClient();
        private ImageContentClient() { }

        public static ImageContentClient DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// The local file of the icon: fetched with the repository session when it is not on disk
        /// yet. An address relative to the repository is resolved against the repository URI.
        /// </summary>
        public string GetImageLocation(string iconURL, ITeamRepository repository, IProgressMonitor monitor)
        {
            if (String.IsNullOrEmpty(iconURL))
            {
                return null;
            }
            string path = WorkItemPathUtility.GetFilePathFromIconURL(iconURL);
            if (File.Exists(path))
            {
                return path;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                Uri address;
                if (!Uri.TryCreate(iconURL, UriKind.Absolute, out address))
                {
                    address = new Uri(new Uri(repository.ConnectionInfo.RepositoryURI.TrimEnd('/') + "/"), iconURL.TrimStart('/'));
                }

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
                RepositoryHttpSession session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
                if (session != null)
                {
                    request.CookieContainer = session.CC;
                }
                ProgressMonitorUtil.CheckCancel(monitor);

                Directory.CreateDirectory(Path.GetDirectoryName(path));
                string partPath = path + ".part";
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (Stream output = File.Create(partPath))
                {
                    input.CopyTo(output);
                }
                monitor.Worked(90);
                // The file is moved in place only when complete, so a broken fetch leaves no icon
                // that the next call would take as cached.
                if (!File.Exists(path))
                {
                    File.Move(partPath, path);
                }
                else
                {
                    File.Delete(partPath);
                }
                return path;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
