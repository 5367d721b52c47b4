using System;
using System.Xml;

namespace com.ibm.team.foundation.core.utils
{
    public class XmlParserUtil
    {
        /// <summary>
        /// Settings that allow DTDs but cap entity expansion and do not resolve external
        /// references.
        /// </summary>
        public static XmlReaderSettings GetSafeXmlReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                // limit DTD processing to 4k because 10k entity expansions exceeds XLS formula size limits
                // and XML format specification does not allow the use of long
                MaxCharactersFromEntities = 4096,
                DtdProcessing = DtdProcessing.Parse,
                // the parser does not load external resources (dtd, xsd, included files)
                XmlResolver = null
            };
            return settings;
        }
    }

    //If resource is local, then return null resource - effectively ignored.
    public class XmlSafeResolver : XmlUrlResolver
    {
        /// <summary>
        /// Resolver that drops loopback and file URIs and leaves other remote URIs to the base
        /// resolver.
        /// </summary>
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {

            if (absoluteUri.IsLoopback || absoluteUri.IsFile)
            {
                // Returning null makes the reference resolve to nothing instead of loading local
                // content.
                return null;
            }
            return base.GetEntity(absoluteUri, role, ofObjectToReturn);
        }
    }
}
