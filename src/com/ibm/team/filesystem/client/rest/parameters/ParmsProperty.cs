/*
 * A single name and value pair of strings; ParmsResourcePropertyChange holds arrays of these for
 * replacements and changes.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsProperty")]
    public class ParmsProperty : IParameterWrapper
    {
		public string propertyName = null;
		public string propertyValue = null;
    }
}
