/*
 * Holds one non-nullable Boolean, so a policy that is never set reads as false rather than null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckinPolicy")]
public class ParmsCheckinPolicy : IValidatingParameterWrapper 
{
	public Boolean autoCheckin;

}
}
