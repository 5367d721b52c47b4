using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.build.service.rest {
	// interface to get the content of the file header from repository via OpenAPI - respond will be  the content of an item with the contents being streamed
	public interface IBuildFileContentRestService {
        /*@param contentItemId the item to be streamed.*/
		void getcontent(String contentItemId, IProgressMonitor monitor, IBytesReporter reporter);
	}
}
