/*
 * Exposes the rich hover close, show-more and loading strings as static properties, each read from
 * CoreResources on every access.
 */
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.utils
{
    public static class CoreResourcesUtil
    {
        public static string RichHoverCloseStr
        {
            get { return CoreResources.RichHoverCloseStr; }
        }
        public static string RichHoverShowMoreStr
        {
            get { return CoreResources.RichHoverShowMoreStr; }
        }
        public static string RichHoverLoadingStr
        {
            get { return CoreResources.RichHoverLoadingStr; }
        }
    }
}
