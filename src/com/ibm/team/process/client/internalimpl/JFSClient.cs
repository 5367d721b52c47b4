/*
 * Resolves server service URLs and operation ids for one repository by reading XML documents the
 * server publishes. The rootservices document under the repository URI gives the process security
 * and project area service URLs. The process security document in turn names the operation and
 * operation report services, and the operation service document maps operation names to ids.
 * GetInstance keeps one client per repository in a static map. Each client caches every value it
 * finds, so a repeated lookup is served without another server fetch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.process.client.internalimpl
{
    public class JFSClient : IJFSClient
    {
        private static readonly Object createLock;
        private static readonly IDictionary<ITeamRepository, IJFSClient> clientMap;

        static JFSClient()
        {
            clientMap = new Dictionary<ITeamRepository, IJFSClient>(1);
            createLock = new Object();
        }

        /// <summary>
        /// Checking and storing happen under one static lock, so two threads asking for the same
        /// repository get the same client. Keys are compared with the repository's own equality.
        /// </summary>
        public static IJFSClient GetInstance(ITeamRepository repository)
        {
            IJFSClient client;
            lock (createLock)
            {
                clientMap.TryGetValue(repository, out client);
                if (client == null)
                    client = new JFSClient(repository);
                clientMap[repository] = client;
            }
            return client;
        }

        private readonly Object dataLock;
        /// <summary>
        /// Keys are either JFSServiceNames values or operation name strings. A boxed enum never
        /// equals a string, so the two kinds cannot collide.
        /// </summary>
        private readonly IDictionary<Object, String> urlCache;
        private readonly ITeamRepository repository;

        private JFSClient(ITeamRepository repository)
        {
            dataLock = new Object();
            this.repository = repository;
            urlCache = new Dictionary<Object, String>();
        }

        public String GetSecurityRootServiceURL(IProgressMonitor monitor)
        {
            return GetServiceURI(JFSXMLParserUtil.JFSServiceNames.PROCESS_SECURITY);
        }

        public String GetProjectAreaServiceURL(IProgressMonitor monitor)
        {
            return GetServiceURI(JFSXMLParserUtil.JFSServiceNames.PROJECT_AREA);
        }

        public String GetOperationServiceURL(IProgressMonitor monitor)
        {
            JFSXMLParserUtil.JFSServiceNames JFSServiceName = JFSXMLParserUtil.JFSServiceNames.OPERATION_SERVICE;
            // A cache miss starts a chain of lookups. The security root URL is found first, itself
            // read from rootservices on its own miss. Its document is then fetched and the
            // operation service entry is read from it.
            String URI = GetCachedData(JFSServiceName);
            if (String.IsNullOrEmpty(URI))
            {
                String rootURI = GetSecurityRootServiceURL(monitor);
                byte[] audit = GetContentFromURI(this.repository, rootURI);
                XPathNavigator navigator = JFSXMLParserUtil.GetPathNavigator(audit);
                URI = JFSXMLParserUtil.GetValue(navigator, JFSXMLParserUtil.GetJFSNamespaceManager(navigator),
                        JFSXMLParserUtil.GetServiceURI(JFSServiceName));
                // A null or empty result is not stored, so a lookup that found nothing is retried
                // on the next call.
                AddToCache(JFSServiceName, URI);
            }
            return URI;

        }

        public String GetOperationReportServiceURL(IProgressMonitor monitor)
        {
            JFSXMLParserUtil.JFSServiceNames JFSServiceName = JFSXMLParserUtil.JFSServiceNames.OPERATION_REPORT_SERVICE;
            String URI = GetCachedData(JFSServiceName);
            if (String.IsNullOrEmpty(URI))
            {
                // This repeats the OPERATION_SERVICE steps but reads the report service entry from
                // the same security document. Each entry is cached under its own key.
                String rootURI = GetSecurityRootServiceURL(monitor);
                byte[] audit = GetContentFromURI(this.repository, rootURI);
                XPathNavigator navigator = JFSXMLParserUtil.GetPathNavigator(audit);
                URI = JFSXMLParserUtil.GetValue(navigator, JFSXMLParserUtil.GetJFSNamespaceManager(navigator),
                        JFSXMLParserUtil.GetServiceURI(JFSServiceName));
                AddToCache(JFSServiceName, URI);
            }
            return URI;

        }

        /*
         * Rest of the operations are based on top of JFS operations.
         */
        public String GetOperationURI(String operationName, IProgressMonitor monitor)
        {
            // The operation name is used as the cache key as given.
            String correspondingID = GetCachedData(operationName);
            if (String.IsNullOrEmpty(correspondingID))
            {
                String JFSOperationServiceURL = GetOperationServiceURL(monitor);
                byte[] ops = GetContentFromURI(this.repository, JFSOperationServiceURL);
                XPathNavigator navigator = JFSXMLParserUtil.GetPathNavigator(ops);
                // The XPath is built from the operation name, and the matching id is read out of
                // the operation service document.
                correspondingID = JFSXMLParserUtil.GetValue(navigator, JFSXMLParserUtil.GetJFSNamespaceManager(navigator),
                        JFSXMLParserUtil.GetXPathForOperationID(operationName));
                AddToCache(operationName, correspondingID);
            }

            return correspondingID;
        }

        public String GetOperationReport(String uri, IProgressMonitor monitor)
        {
            byte[] content = GetContentFromURI(this.repository, uri);
            // If no content comes back, null is returned rather than being decoded. Otherwise the
            // bytes are read as UTF-8.
            if (content == null)
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetString(content);

        }

        private String GetServiceURI(JFSXMLParserUtil.JFSServiceNames serviceName)
        {
            String URI = GetCachedData(serviceName);
            if (String.IsNullOrEmpty(URI))
            {
                String urlKey = JFSXMLParserUtil.GetServiceURI(serviceName);
                // The rootservices document is fetched again on each service-name miss. For
                // example, PROCESS_SECURITY and PROJECT_AREA each fetch it once before both are
                // cached.
                byte[] content = GetContentFromURI(this.repository, GenerateUri(this.repository, "rootservices"));
                XPathNavigator navigator = JFSXMLParserUtil.GetPathNavigator(content);
                URI = JFSXMLParserUtil.GetValue(navigator, JFSXMLParserUtil.GetJFSNamespaceManager(navigator), urlKey);
                AddToCache(serviceName, URI);
            }

            return URI;
        }

        private static byte[] GetContentFromURI(ITeamRepository repository, String uri)
        {
            IXMLContentService xmlRESTInterface = JFSClient.GetXmlContentService(repository);
            byte[] content = xmlRESTInterface.getContent(uri);
            return content;
        }

        private void AddToCache(Object key, String value)
        {
            lock (urlCache)
            {
                // Empty values are dropped here, which is why callers treat empty and null alike
                // as a miss.
                if (!String.IsNullOrEmpty(value))
                {
                    if (urlCache.ContainsKey(key))
                    {
                        urlCache.Remove(key);
                    }
                    urlCache[key] = value;
                }
            }
        }

        private String GetCachedData(Object key)
        {
            String urlValue;
            lock (urlCache)
            {
                // On a miss TryGetValue leaves urlValue null, and callers read that as "not
                // cached".
                urlCache.TryGetValue(key, out urlValue);
            }
            return urlValue;
        }

        private static IXMLContentService GetXmlContentService(ITeamRepository repository)
        {
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return serviceInterfaceManager.GetXmlContentInterface();
        }

        // Generates the URI for the given repository and the suffix
        private static String GenerateUri(ITeamRepository repository, String suffix)
        {
            return GetBaseURI(repository) + suffix;
        }

        private static String GetBaseURI(ITeamRepository repository)
        {
            // The base always ends in one slash. A URI ending in "ccm" becomes "ccm/", giving
            // "ccm/rootservices". One already ending in "ccm/" is used unchanged.
            String uri = repository.ConnectionInfo.RepositoryURI;
            if (uri.EndsWith("/"))
            {
                return uri;
            }
            return uri + '/';
        }
    }
}
