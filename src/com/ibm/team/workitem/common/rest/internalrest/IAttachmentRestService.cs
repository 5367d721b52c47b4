using System;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.common.rest.internalrest
{
    /// <summary>
    /// IAttachment Rest Interface to support REST services for Attachment
    /// </summary>
    [RestServiceName("com.ibm.team.workitem.service.internal.rest.IAttachmentRestService")]
    public interface IAttachmentRestService
    {
        /// <summary>
        /// create an Attachment
        /// </summary>
        /// <param name="parm"></param>
        /// <param name="monitor"></param>
        /// <param name="fileParams"></param>
        /// <returns>a url of the created attachment</returns>
        string postFile(AttachmentUriParams parm, IProgressMonitor monitor, AttachmentFileParams fileParams);
        
        /// <summary>
        /// Get File based on the stored attachment-info
        /// </summary>
        /// <param name="attachmentparams"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        byte[] getFile(Attachmentparams attachmentparams, IProgressMonitor monitor);
        
        /// <summary>
        /// Get File from a given url
        /// </summary>
        /// <param name="downloadUrl"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        byte[] getFile(String downloadUrl, IProgressMonitor monitor);
    }
}
