/*
 * Lists folderUUIDs with one destination folderUUID and a sharedIfNullFolder flag, for
 * postCopyFolderDescriptors.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
  public class ParamsPostCopyFolderDescriptors: IParameterWrapper {
    public String[] folderUUIDs;
    public String folderUUID;
    public bool sharedIfNullFolder;
  }
}
