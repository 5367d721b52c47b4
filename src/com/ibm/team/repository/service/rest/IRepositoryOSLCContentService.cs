using System.IO.Compression;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.repository.service.rest
{
	/// <summary>
	/// Unlike IRepositoryContentService, this service falls back to the rich hover service when the
	/// content request was redirected.
	/// </summary>
	public interface IRepositoryOSLCContentService
	{
		/// <summary>
		///  fetch content from the repository.
		/// This first uses the Content service to access the URI, then fillback to Rich hover service,
		/// which is OSLC compliant, in case Content was redirected.
		/// </summary>
		byte[] getContent(string fullURL, IProgressMonitor monitor);
	}
}
