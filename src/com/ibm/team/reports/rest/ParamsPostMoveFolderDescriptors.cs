/*
 * Has the same shape as the folder copy wrapper: folderUUIDs, a destination folderUUID and
 * sharedIfNullFolder, for postMoveFolderDescriptors.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
  public class ParamsPostMoveFolderDescriptors: IParameterWrapper {
    public String[] folderUUIDs;
    public String folderUUID;
    public bool sharedIfNullFolder;
  }
}
