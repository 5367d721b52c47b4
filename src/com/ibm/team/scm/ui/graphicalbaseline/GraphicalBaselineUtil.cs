using System;
using System.Text;

namespace com.ibm.team.scm.ui.graphicalbaseline
{
    /// <summary>
    /// Builds and reads the web addresses of history graphs:
    /// "&lt;repository&gt;ShowGraphicalBaselines#componentId=C&amp;contextId=W1,W2[&amp;...]".
    /// </summary>
    public static class GraphicalBaselineUtil
    {
        public const string GRAPH_PAGE = "ShowGraphicalBaselines";
        public const string COMPONENT_ID_PARAMETER = "componentId";
        public const string CONTEXT_ID_PARAMETER = "contextId";
        public const string DEBUG_PARAMETER = "debug=true";

        /// <summary>
        /// The address of the default graph of the input's component in its workspaces and
        /// streams. The repository URI ends with a slash, so the page name follows it directly.
        /// </summary>
        public static string GetURL(GraphicalBaselineInput input, bool debug)
        {
            StringBuilder url = new StringBuilder(input.Repository.ConnectionInfo.RepositoryURI);
            url.Append(GRAPH_PAGE);
            url.Append("#").Append(COMPONENT_ID_PARAMETER).Append("=").Append(input.ComponentId);
            if (input.ContextIds.Count > 0)
            {
                url.Append("&").Append(CONTEXT_ID_PARAMETER).Append("=");
                url.Append(string.Join(",", input.ContextIds));
            }
            if (debug)
            {
                url.Append("&").Append(DEBUG_PARAMETER);
            }
            return url.ToString();
        }

        /// <summary>
        /// The component id of a graph address, or null when the address has none.
        /// </summary>
        public static string GetComponentId(string url)
        {
            return GetParameter(url, COMPONENT_ID_PARAMETER);
        }

        /// <summary>
        /// The workspace and stream ids of a graph address; empty when the address has none.
        /// </summary>
        public static string[] GetContextIds(string url)
        {
            string value = GetParameter(url, CONTEXT_ID_PARAMETER);
            if (string.IsNullOrEmpty(value))
            {
                return new string[0];
            }
            return value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The value of a parameter in the fragment (after '#') of the address.
        /// </summary>
        private static string GetParameter(string url, string name)
        {
            if (url == null)
            {
                return null;
            }
            int hash = url.IndexOf('#');
            if (hash < 0)
            {
                return null;
            }
            foreach (string parameter in url.Substring(hash + 1).Split('&'))
            {
                int equals = parameter.IndexOf('=');
                if (equals > 0 && parameter.Substring(0, equals) == name)
                {
                    return Uri.UnescapeDataString(parameter.Substring(equals + 1));
                }
            }
            return null;
        }
    }
}
