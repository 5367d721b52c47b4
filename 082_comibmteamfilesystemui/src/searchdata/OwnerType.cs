using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.filesystem.ui.searchdata {
    /// <summary>
    /// The numeric values are explicit, so changing them changes what any stored or compared value
    /// means.
    /// </summary>
    public enum OwnerType {
        UNKNOWN = 0,
        CONTRIBUTOR = 1,
        PROJECT_AREA = 2,
        TEAM_AREA = 3
    }
}
