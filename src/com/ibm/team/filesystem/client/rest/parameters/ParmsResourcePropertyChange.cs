/*
 * Describes changes to one file in a sandbox: OSLC link additions and removals, line delimiter,
 * link and MIME types, an executable flag, and property replacements, changes and removals.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyChange")]
    public class ParmsResourcePropertyChange : IParameterWrapper
    {
		public ParamsOSLCLink[] oslcLinksAdditions = null;
		public ParamsOSLCLink[] oslcLinksRemovals = null;
		public string sandboxPath = null;
		public string filePath = null;
		public string lineDelimiter = null;
		public string linkType = null;
		public string mimeType = null;
		public bool? executable = null;
		public ParmsProperty[] replacementProperties = null;
		public ParmsProperty[] propertyChanges = null;
		/// <summary>
		/// Removals are given by property name only, as strings, while replacements and changes use
		/// full ParmsProperty pairs.
		/// </summary>
		public string[] propertyRemovals = null;
    }
}
