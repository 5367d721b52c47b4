/*
 * Orders BuildResultViewObject items by StartTime, earliest first. Any exception while comparing,
 * such as one from a null argument, is traced as a warning and the pair counts as equal, so a sort
 * goes on instead of failing.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.build.data;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.build.ui
{

    class BuildResultViewObjComparator : IComparer<BuildResultViewObject>
    {
        public int Compare(BuildResultViewObject x, BuildResultViewObject y)
        {
            try
            {
                if (x.StartTime == y.StartTime)
                {
                    return 0;
                }
                else if (x.StartTime > y.StartTime)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex);
                return 0;
            }
            
        }
    }
}
