/*
 * Holds one instruction string for a delivery that requires history reordering; ParmsDeliver
 * carries it as a nested handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliveryRequiresHistoryReorderingDilemmaHandler")]
public class ParmsDeliveryRequiresHistoryReorderingDilemmaHandler : IParameterWrapper 
{
	public string deliveryRequiresHistoryReordering;

}
}
