using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsTransferLocks")]
	public class ParmsTransferLocks : IValidatingParameterWrapper
	{
		/// <summary>
		/// One ParmsLock per lock the current user holds and hands over.
		/// </summary>
		public ParmsLock[] locks;
		/// <summary>
		/// The contributor who holds the locks afterwards.
		/// </summary>
		public string contributorItemId;
	}
}
