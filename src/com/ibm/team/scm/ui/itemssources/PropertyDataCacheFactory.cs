/*
 * Chooses the cache by edit mode. ON_APPLY gives the deferred cache that only sends changes on
 * ApplyChanges. IN_PLACE, and any other mode, gives the cache that writes each change to the
 * server at once.
 */
using com.ibm.team.scm.ui.jazzproperties;

namespace com.ibm.team.scm.ui.itemssources
{
    public class PropertyDataCacheFactory
    {
        private PropertyDataCacheFactory() { }

        public static IPropertyDataCache GetPropertyDataCache(string fullPath, ResourcePropertyData propData, bool computeFully, PROPERTIES_EDIT_MODE mode)
        {
            switch (mode)
            {
                case PROPERTIES_EDIT_MODE.ON_APPLY:
                    return new PropertyDataCacheCommon(fullPath, propData, computeFully);

                case PROPERTIES_EDIT_MODE.IN_PLACE:
                default:
                    return new PropertyDataCacheInPlace(fullPath, propData, computeFully);
            }
        }
    }
}
