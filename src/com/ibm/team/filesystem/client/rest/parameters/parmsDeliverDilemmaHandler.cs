/*
 * Holds four string answers for cases a deliver may meet, each left null until set. They are
 * free-form strings, so their accepted values are not fixed by this type.
 */
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverDilemmaHandler")]
	public class ParmsDeliverDilemmaHandler: IParameterWrapper
	{
		public string flowComponents = null;
		public string flowToNonDefault = null;
		public string flowWithIncomingReplace = null;
		public string multipleParticipantsDirection = null;
	}
}
