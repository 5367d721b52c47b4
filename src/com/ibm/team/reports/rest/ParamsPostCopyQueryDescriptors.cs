/*
 * Lists queryUUIDs with one destination folderUUID and a sharedIfNullFolder flag, for
 * postCopyQueryDescriptors.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
  public class ParamsPostCopyQueryDescriptors: IParameterWrapper {
    public String[] queryUUIDs;
    public String folderUUID;
    public bool sharedIfNullFolder;
  }
}
