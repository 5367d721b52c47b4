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
	/// The full URL is passed, not a suffix, because content may be fetched from other servers.
	/// </summary>
	public interface IRepositoryContentService
	{
		/// <summary>
		///  fetch content from the repository.
		/// This may fetch the content from other servers.
		/// </summary>
		byte[] getContent(string fullURL, IProgressMonitor monitor);
	}
}
