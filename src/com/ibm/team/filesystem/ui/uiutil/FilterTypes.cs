/*
 * Defines a base filter kind and a sub-filter kind whose nonzero values are distinct powers of
 * two.
 */
namespace com.ibm.team.filesystem.ui.uiutil
{
    public enum BaseFilterType
    {
        NONE = 0,
        PREDEFINED = 1,
        CUSTOM = 2,
    }

    public enum SubFilterType
    {
        NONE = 0,
        /// <summary>
        /// Each value is its own bit, so 1 | 4 gives 5.
        /// </summary>
        UNLOADED_COMPONENT = 1,
        SOLUTION_ITEMS = 2,
        CHANGED_COMPONENTS = 4,
        ALL_BASELINES = 8,
        SUSPENDED_CHANGESETS = 16,
    }
}
