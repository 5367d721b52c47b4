/*
 * Wraps a single string, deliveryRequiresHistoryReordering, left null unless set; ParmsDeliver
 * holds it as one of its handlers.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliveryRequiresHistoryReorderingDilemmaHandler")]
	public class ParmsDeliveryRequiresHistoryReorderingDilemmaHandler: IParameterWrapper
	{
		public string deliveryRequiresHistoryReordering = null;
	}
}
