namespace com.ibm.team.workitem.common.rest.internalrest {
using com.ibm.team.foundation.dtos;

/*
 parameters for upload url to work with flash server.
 currently, we don't support upload multiple files at one time.
  
 */

public class AttachmentFileParams : IParameterWrapper {
	/// <summary>
	/// Holds only one file name, so one upload carries one file.
	/// </summary>
	public string filename;
}
}
