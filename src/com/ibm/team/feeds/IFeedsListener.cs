/*
 * Handler contract for a news item given as string parameters: CanHandle tests whether it applies
 * and Handle processes it.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.feeds
{
    public interface IFeedsListener
    {
        bool CanHandle(Dictionary<String, String> newsItemParms);
        bool Handle(Dictionary<String, String> newsItemParms);
    }
}
