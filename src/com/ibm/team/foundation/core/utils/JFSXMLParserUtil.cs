namespace com.ibm.team.foundation.core.utils
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;
    using System.Diagnostics;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Helpers for reading the server's RDF/XML discovery documents with XPath, using the prefixes
    /// that GetJFSNamespaceManager registers.
    /// </summary>
    public class JFSXMLParserUtil
    {
        /**
         * Check for RootServices
         */
        public const String ROOT_SERVICES_URI = "rootservices";
        /// <summary>
        /// Returns the URI of the JFS Service
        /// </summary>
        /// <param name="serviceName">Service whose URI is required</param>
        /// <returns>The URI that corresponds to the provided service</returns>
        public static String GetServiceURI(JFSServiceNames serviceName)
        {
            // Each XPath returned here uses the rdf and jp06 prefixes, so it has to be run with
            // the manager from GetJFSNamespaceManager. Any other enum value gives null.
            switch (serviceName)
            {
                case JFSServiceNames.PROCESS_SECURITY: 
                    return PROCESS_SERVICE_URI;
                case JFSServiceNames.OPERATION_SERVICE:
                    return OPERATION_SERVICE_URI;
                case JFSServiceNames.OPERATION_REPORT_SERVICE :
                    return OPERATION_REPORT_SERVICE_URI;
                case JFSServiceNames.PROJECT_AREA:
                    return PROJECT_AREA_URI;
                default :
                    return null;
            }
        }


        /// <summary>
        /// Loads the XML and returns the pathNavigator after successfull load
        /// </summary>
        /// <param name="input">The XML Input</param>
        /// <returns>XPathNavigator - Path Navigator</returns>
        public static XPathNavigator GetPathNavigator(byte[] input)
        {
            // A null result means the input could not be parsed. Callers must check for it before
            // calling GetJFSNamespaceManager, which dereferences the navigator.
            XPathNavigator navigator = null;
            try
            {
                Stream stream = new MemoryStream(input);
                XmlDocument doc = new XmlDocument();
                // A null resolver stops the document from fetching external DTDs or entities while
                // it loads.
                doc.XmlResolver = null;
                doc.Load(stream);
                navigator = doc.CreateNavigator();
            }
            catch(Exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error reading XML : GetPathNavigator");
            }
            
            return navigator;
        }


        /// <summary>
        /// Loads the XML and returns the pathNavigator after successfull load
        /// </summary>
        /// <param name="input">The XML Input</param>
        /// <returns>XPathNavigator - Path Navigator</returns>
        public static XPathNavigator GetPathNavigator(String input)
        {
            XPathNavigator navigator = null;
            try
            {
                
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // This overload treats the string as a file path or URI to load from, not as XML
                // text.
                doc.Load(input);
                navigator = doc.CreateNavigator();
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error reading XML : GetPathNavigator");
            }

            return navigator;
        }

        /// <summary>
        /// Add JFS specific Namespace references to the NamespaceManager
        /// </summary>
        /// <param name="navigator">The path navigator which helps to get the NameTable</param>
        /// <returns>The JFS Specific XML Namespace Manager</returns>
        public static XmlNamespaceManager GetJFSNamespaceManager(XPathNavigator navigator)
        {
            // These prefixes must match the ones used in the XPath constants below. If a prefix is
            // renamed here, every query that uses it fails to resolve.
            XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
            manager.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            manager.AddNamespace("dc", "http://purl.org/dc/terms/");
            manager.AddNamespace("jfs", "http://jazz.net/xmlns/prod/jazz/jfs/1.0/");
            manager.AddNamespace("jd", "http://jazz.net/xmlns/prod/jazz/discovery/1.0/");
            manager.AddNamespace("jp", "http://jazz.net/xmlns/prod/jazz/process/1.0/");
            manager.AddNamespace("jp06", "http://jazz.net/xmlns/prod/jazz/process/0.6/");
            return manager;
        }

        /// <summary>
        /// The operation name is inserted as-is into a double-quoted XPath literal, so a name that
        /// contains a double quote produces an invalid query.
        /// </summary>
        public static String GetXPathForOperationID(String operationName)
        {
            return String.Format(OPERATION_REPORT_URI, operationName);
        }

        /// <summary>
        /// Given a XML Path Navigator, the namespace and the XML Query, this method returns the value
        /// </summary>
        /// <param name="navigator">The navigator</param>
        /// <param name="manager">The Name Space manager</param>
        /// <param name="xQuery">The XQuery (XPath)</param>
        /// <returns></returns>
        public static String GetValue(XPathNavigator navigator, XmlNamespaceManager manager, String xQuery)
        {
            // Only the first match is used. A missing node gives null, not an empty string.
            XPathNavigator matchNavigator = navigator.SelectSingleNode(xQuery, manager);
            if (matchNavigator == null)
                return null;
            return matchNavigator.Value;
        }

        public enum JFSServiceNames
        {
            PROCESS_SECURITY,
            PROJECT_AREA,
            OPERATION_SERVICE,
            OPERATION_REPORT_SERVICE
        };

        private const String PROCESS_SERVICE_URI = "/rdf:Description/jp06:processSecurity/@rdf:resource";
        private const String PROJECT_AREA_URI = "/rdf:Description/jp06:projectAreas/@rdf:resource";
        private const String OPERATION_SERVICE_URI = "/jp06:process-security/jp06:operations-url";
        private const String OPERATION_REPORT_SERVICE_URI = "/jp06:process-security/jp06:operation-reports-url";
        /// <summary>
        /// The {0} placeholder is filled in by GetXPathForOperationID.
        /// </summary>
        private const String OPERATION_REPORT_URI = "/jp06:operations/jp06:operation[@jp06:operationId=\"{0}\"]/jp06:operation-report-url";
    }
}
