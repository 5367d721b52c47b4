/*
 * Describes the settings for an external comparison tool: two-way and three-way executables with
 * their argument strings, plus a check of each setting against its default. Implementations
 * restore defaults with SetDefault, and GetDefault, Copy and Clone let callers build independent
 * copies of a tool's settings.
 */
using System;

namespace com.ibm.team.foundation.core.explorer.preferences {

    public interface IComparetoolPreferences {

        String Name { get; set; }
        String DisplayName { get; set; }

        bool SupportsCompare { get; set; }
        String TwoWayCompareExecutable { get; set; }
        String TwoWayLocalArgs { get; set; }
        String TwoWayRemoteArgs { get; set; }

        bool SupportsThreeWayCompare { get; set; }
        String ThreeWayCompareExecutable { get; set; }
        String ThreeWayCompareArgs { get; set; }

        bool IsDefaultSupportsCompare();
        bool IsDefaultTwoWayCompareExecutable();
        bool IsDefaultTwoWayLocalArgs();
        bool IsDefaultTwoWayRemoteArgs();

        bool IsDefaultSupportsThreeWayCompare();
        bool IsDefaultThreeWayCompareExecutable();
        bool IsDefaultThreeWayCompareArgs();

        void SetDefault();
        IComparetoolPreferences GetDefault();
        void Copy(IComparetoolPreferences fromTool);
        IComparetoolPreferences Clone();
    }
}
