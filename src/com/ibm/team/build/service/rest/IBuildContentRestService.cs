using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.build.service.rest {
	//interface to access all build related OpenAPIs on a particular build result
	public interface IBuildContentRestService {
		/// <summary>
		/// Returns the whole content as one byte array, unlike the streaming file content service.
		/// </summary>
		byte[] getcontent(String parms);
	}
}
