/*
 * Declares a single call that takes a link URL and returns hover data for it as a string;
 * ServiceInterfaceManager hands out one cached instance.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.repository.service.rest
{
	public interface IRichHoverUrlService
	{
		string getHoverData(string linkUrl);
	}
}
