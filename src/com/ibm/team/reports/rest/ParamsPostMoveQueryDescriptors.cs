/*
 * Has the same shape as the query copy wrapper: queryUUIDs, a destination folderUUID and
 * sharedIfNullFolder, for postMoveQueryDescriptors.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
  public class ParamsPostMoveQueryDescriptors: IParameterWrapper {
    public String[] queryUUIDs;
    public String folderUUID;
    public bool sharedIfNullFolder;
  }
}
