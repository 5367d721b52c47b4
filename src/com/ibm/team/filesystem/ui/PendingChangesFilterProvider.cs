/*
 * Creates one instance of each of five pending-changes filters and keeps no reference to any of
 * them.
 */
using com.ibm.team.filesystem.ui.filters;

namespace com.ibm.team.filesystem.ui
{
    public class PendingChangesFilterProvider
    {
        public static void ContributeFilters()
        {
            //Contributing filters to pending changes view
            new ExcludeCleanComponentFilter();
            new ExcludeUnloadedComponentFilter();
            new ImportantBaselinesFilter();
            new SuspendedChangesetFilter();
            new CustomFilter();
        }

    }
}
