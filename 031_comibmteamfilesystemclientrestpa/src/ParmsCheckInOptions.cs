/*
 * Holds two check-in settings: a nullable Boolean that stays null when unset, and an upload count
 * that defaults to zero.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInOptions")]
public class ParmsCheckInOptions : IValidatingParameterWrapper 
{
	public Boolean? allowNonAtomicCommit;
	public int numberOfUploads;	

}
}
