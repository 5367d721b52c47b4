/*
 * Batches an array of ParmsResourcePropertyChange entries with one handler for each kind of
 * problem, namely backup, line delimiter, MIME type, properties and OSLC links, plus a
 * preoperation refresh.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates")]
    public class ParmsResourcePropertyUpdates : IValidatingParameterWrapper
    {
		public ParmsResourcePropertyChange[] resourcePropertyChanges = null;
		public ParmsBackupDilemmaHandler backupDilemmaHandler = null;
		public ParmsLineDelimiterDilemmaHandler lineDelimiterDilemmaHandler = null;
		public ParmsInvalidMimeTypeDilemmaHandler invalidMimeTypeDilemmaHandler = null;
		public ParmsInvalidPropertiesDilemmaHandler invalidPropertiesDilemmaHandler = null;
		/// <summary>
		/// The field name capitalizes OSLC while its type name writes Oslc.
		/// </summary>
		public ParmsInvalidOslcLinksDilemmaHandler invalidOSLCLinksDilemmaHandler = null;
		public ParmsPreOperationRefresh preOpRefresh = null;
    }
}
