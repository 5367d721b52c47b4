/*
 * Lists the reportUUIDs that postDeleteReportDescriptors receives in one call.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.reports.rest {
  public class ParamsPostDeleteReportDescriptors: IParameterWrapper {
    public String[] reportUUIDs;
  }
}
