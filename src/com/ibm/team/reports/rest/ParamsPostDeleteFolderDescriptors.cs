/*
 * Lists the folderUUIDs that postDeleteFolderDescriptors receives in one call.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
  public class ParamsPostDeleteFolderDescriptors: IParameterWrapper {
    public String[] folderUUIDs;
  }
}
