/*
 * Describes one saved global context: a sandbox path, a location URI and an optional display name.
 * Both the path and the URI are required, and the name falls back to the URI. IsEqual is the
 * comparison the preference manager uses to find the current context.
 */
using System;
using System.Linq;

namespace com.ibm.team.scm.ui.gc
{
    public class GlobalContext
    {
        private string sandboxPath;
        private string locationUri;
        private string name;

        /// <summary>
        /// A null or empty path or URI throws ArgumentNullException, even when the value is empty
        /// rather than null. The name may be null or empty.
        /// </summary>
        public GlobalContext(string sandboxPath, string locationUri, string name)
        {
            if (sandboxPath == null || sandboxPath.Length == 0)
            {
                throw new ArgumentNullException("sandboxPath");
            }
            if (locationUri == null || locationUri.Length == 0)
            {
                throw new ArgumentNullException("locationUri");
            }

            this.sandboxPath = sandboxPath;
            this.name = name;
            this.locationUri = locationUri;
        }

        /// <summary>
        /// Returns the stored name if it is non-empty; otherwise it returns the location URI.
        /// </summary>
        public String Name
        {
            get
            {
                if (name != null && name.Length > 0)
                {
                    return name;
                }
                else
                {
                    return locationUri;
                }
            }
        }

        public String LocationUri
        {
            get { return locationUri; }
        }

        public String SandboxPath
        {
            get { return sandboxPath; }
        }

        /// <summary>
        /// The sandbox path is compared case-sensitively; the URI and the Name property are
        /// compared ignoring case. Because Name falls back to the URI, an unnamed context with URI
        /// "X" equals a context in the same sandbox with URI "x" and name "x".
        /// </summary>
        public bool IsEqual(GlobalContext entry)
        {
            if (entry == null)
            {
                return false;
            }
            /*
             * To be careful. The case of sandboxPath, locationUri and name matters.
             * Loading MRU entries from preferences text will not make it constant.
             */
            if ( entry.sandboxPath.Equals(sandboxPath) &&
                entry.LocationUri.Equals(locationUri, StringComparison.OrdinalIgnoreCase) &&
                entry.Name.Equals(Name, StringComparison.OrdinalIgnoreCase) )
            {
                return true;
            }
            return false;
        }
    }
}
