using System;
using System.Linq;
using System.Text;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.core;
using com.ibm.team.repository.common;
using System.IO;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.feeds
{
    /// <summary>
    /// Static helpers for feed content access, temporary HTML files and image resources.
    /// </summary>
    public class FeedsUtils
    {
        /// <summary>
        /// A relative directory name. GetResourceDirectoryPath combines it with the roaming
        /// application data folder.
        /// </summary>
        private static string APP_DIR = EnvironmentUtil.GetRelativeApplicationDirectory() + "images";

        /** The style to apply to the html summary */
        private static string style = null;

        /// <summary>
        /// Encodes the Url parameter, needed to produce valid Url's
        /// </summary>
        /// <see cref="ITeamNewsLinks"/>
        /// <param name="str">parameter value</param>
        /// <returns></returns>
        public static string EncodeURLPart(String str)
        {
            // UTF-8 form encoding, where a space becomes "+", e.g. "a b&c" gives "a+b%26c".
            return System.Web.HttpUtility.UrlEncode(str, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Returns the <see cref="IFeedsContentService"/> for the given <see cref="ITeamRepository"/>.
        /// </summary>
        /// <param name="repo">the ITeamRepository</param>
        /// <returns>the IFeedsContentService for the given ITeamRepository</returns>
        public static rest.IFeedsContentService GetContentService(ITeamRepository repo)
        {
            // A null repository gives null. A failed lookup is traced and also gives null, so
            // callers must handle null.
            if (repo == null)
            {
                return null;
            }

            try
            {
                com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceManagerProxy = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                rest.IFeedsContentService service = serviceManagerProxy.GetFeedRestServiceInterface<rest.IFeedsContentService>();
                return service;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get IFeedsContentService: " + e);
            }

            return null;
        }


        /// <summary>
        /// Returns the <see cref="IFeedsContentService"/> for the given <see cref="WebConnectionInfo"/>.
        /// </summary>
        /// <param name="repo">the ITeamRepository</param>
        /// <returns>the IFeedsContentService for the given ITeamRepository</returns>
        public static rest.IFeedsContentService GetContentService(WebConnectionInfo webConnectionInfo)
        {
            if (webConnectionInfo == null)
            {
                return null;
            }

            try
            {
                com.ibm.team.repository.service.rest.WebRequestServiceInterfaceManager serviceManagerProxy = com.ibm.team.repository.service.rest.internalimpl.WebRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForConnectionInfo(webConnectionInfo);
                rest.IFeedsContentService service = serviceManagerProxy.GetFeedRestServiceInterface<rest.IFeedsContentService>();
                return service;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get IFeedsContentService: " + e);
            }

            return null;
        }

        /// <summary>
        /// When service is null, it is looked up from the repository. An authentication failure
        /// triggers a contributor fetch and, if that also needs authentication and the repository
        /// allows it, reauthentication. Either way the method returns null and does not repeat the
        /// request; other exceptions propagate.
        /// </summary>
        public static byte[] Invoke(rest.IFeedsContentService service, String url, ITeamRepository repository)
        {
            if (service == null)
            {
                service = GetContentService(repository);
            }

            try
            {
                rest.ParmsGetContentFromUrl parms = new rest.ParmsGetContentFromUrl() { url = url };
                return service.getContentFromUrl(parms);
            }
            catch (AuthenticationRequiredException e)
            {
                try
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Feeds Invoke: Got an authetication required exception, trying to get the current contributor");
                    RTCTrace.Msg(TraceLevel.Warning, e);
                    ContributorClient.GetCurrentContributor(repository, new NullProgressMonitor());
                }
                catch (AuthenticationRequiredException f)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "GetCurrentContributor after feeds: Got an authetication required exception, reauthenticating");
                    RTCTrace.Msg(TraceLevel.Warning, f);
                    if(repository.CanReauthenticate())
                    {
                        repository.ReAuthenticate();
                    }
                }
                return null;
            }

        }

        /// <summary>
        /// Unlike the repository overload, this one catches no exceptions.
        /// </summary>
        public static byte[] Invoke(rest.IFeedsContentService service, String url, WebConnectionInfo webConnectionInfo)
        {
            if (service == null)
            {
                service = GetContentService(webConnectionInfo);
            }

            rest.ParmsGetContentFromUrl parms = new rest.ParmsGetContentFromUrl() { url = url };
            return service.getContentFromUrl(parms);

        }

        /// <summary>
        /// Returns a temporary file path for the given news item.
        /// </summary>
        /// <param name="summary"> the HTML or plain text to be writen to the temporary file</param>
        /// <returns>The file path of the temporary file the resources where written to</returns>
        internal static string CreateTempHtmlFile(String summary)
        {
            try
            {
                summary = "<font size=1>" + summary + "</font>";
                // GetTempFileName creates an empty file with a unique name; it is renamed to the
                // same name with ".html". File.Move throws if that name already exists, and the
                // catch then returns an empty string.
                String tempFile = Path.GetTempFileName();
                String htmlFileNewsItem = Path.Combine(Path.GetDirectoryName(tempFile), Path.GetFileNameWithoutExtension(tempFile) + ".html");
                File.Move(tempFile, htmlFileNewsItem);

                // StreamWriter writes UTF-8 by default.
                StreamWriter sw = new StreamWriter(htmlFileNewsItem);
                sw.WriteLine(summary);
                sw.Close();

                return htmlFileNewsItem;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to write news item summary to a temporary file. Summary will not get displayed! " + e);
            }

            // An empty string, not null, signals failure.
            return string.Empty;
        }

        /// <summary>
        /// Returns the image for a given secondary contributor relation
        /// </summary>
        /// <param name="relation"> the relation to get the image for</param>
        /// <returns>the corresponding image or blank if no relation could be detected</returns>
        public static System.Uri GetSecondaryImageUri(String relation)
        {
            // A null or unrecognized relation gives the blank icon.
            if (relation != null)
            {
                if (FeedsConstants.SUBJREL_OWNER.Equals(relation))
                {
                    return FeedImagePool.GetImageUri("relatn_owner.gif");
                }
                else if (FeedsConstants.SUBJREL_CREATOR.Equals(relation))
                {
                    return FeedImagePool.GetImageUri("relatn_creator.gif");
                }
                else if (FeedsConstants.SUBJREL_MODIFIER.Equals(relation))
                {
                    return FeedImagePool.GetImageUri("relatn_modifier.gif");
                }
                else if (FeedsConstants.SUBJREL_SUBSCRIBER.Equals(relation))
                {
                    return FeedImagePool.GetImageUri("relatn_subscribr.gif");
                }
                else if (FeedsConstants.SUBJREL_CONSUMER.Equals(relation))
                {
                    return FeedImagePool.GetImageUri("subjrel_tri.gif");
                }
            }

            return FeedImagePool.GetImageUri("blank.gif");
        }

        public static System.Uri GetBlankIcon()
        {
            try
            {
                return FeedImagePool.GetImageUri(FeedImagePool.BLANK_ICON);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Info, "Failed to get Blank Icon: " + e);
            }

            return null;
        }

        /** 
         * @param summary the HTML summary to apply the style to
         * @return the modified HTML
         */
        public static String ApplyStyleSheet(String summary)
        {
            // The style is fetched once and cached for the life of the process, so later changes
            // from HtmlStyleProvider are not seen.
            if (style == null)
            {
                style = HtmlStyleProvider.GetHtmlStyle();
            }
            return style + summary;
        }

        /// <summary>
        /// Retuns the absolute path of the image resource directory.
        /// 
        /// Will create this directory if it does not exist.
        /// </summary>
        private static string GetResourceDirectoryPath()
        {
            string localappdataRoamingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string resourcePath = Path.Combine(localappdataRoamingPath, APP_DIR);

            // create the images directory if it does not exist
            if (!Directory.Exists(resourcePath))
            {
                try
                {
                    Directory.CreateDirectory(resourcePath);
                }
                catch (Exception)
                {
                    // Null signals failure, and CreateResourceURL then returns an empty string.
                    RTCTrace.Msg(TraceLevel.Error, "Failed to create images folder for feeds");
                    return null;
                }
            }

            return resourcePath;
        }

        public static string CreateResourceURL(Uri image, string name)
        {
            string resourcePath = GetResourceDirectoryPath();
            if (resourcePath != null)
            {
                string imagePath = Path.Combine(resourcePath, name);

                // write file it it does not exist
                if (File.Exists(imagePath))
                {
                    return FormatPath(imagePath);
                }

                try
                {
                    // A null stream gives an empty string and no file is written.
                    System.Windows.Resources.StreamResourceInfo resourceStream = System.Windows.Application.GetResourceStream(image);

                    if (resourceStream == null)
                    {
                        return String.Empty;
                    }

                    // FileMode.Create truncates any partial file. The resource is copied in 32 KB
                    // chunks until Read returns 0.
                    BinaryWriter writer = new BinaryWriter(new FileStream(imagePath, FileMode.Create));

                    Byte[] buffer = new Byte[32768];
                    Stream stream = resourceStream.Stream;
                    int bytesRead;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, bytesRead);
                    }

                    writer.Close();

                    return FormatPath(imagePath);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "CreateResourceURL: Error occurred in creating image resource for " + name + "::" + e);
                }
            }
            return String.Empty;
        }

        /**
         * Build the final url contents.
         * <br/> add the file prefix if needed
         * <br/> replace all backslashes with forward slashes
         * 
         * @param path
         * @return the path as a URL
         */
        private static string FormatPath(string path)
        {
            StringBuilder buffer = new StringBuilder();
            if (!path.StartsWith("file:///"))
            {
                buffer.Append("file:///");//$NON-NLS-1$
            }
            buffer.Append(path);
            buffer.Replace("\\", "/");//$NON-NLS-1$ //$NON-NLS-2$
            return buffer.ToString();
        }
    }
}
