using System;

namespace com.ibm.team.msscci.common.@internal.preferences {
    /// <summary>
    /// Interface for sharing methods between a Compare Tool class and 
    /// Compare Tool has members for holding the executable name plus the arguments to use
    /// WinMerge is a good example: WinMerge.exe -dl "REMOTE" -dr "LOCAL" -maximise -e -ignorews
    /// "WinMerge.exe" is the executable name for WinMerge; and the other arguments are what follows 
    /// </summary>
    public interface IComparetoolPreferences {
        String Name { get; set; }

        String DisplayName { get; set; }

        Boolean SupportsCompare { get; set; }

        /// <summary>
        /// This holds just the executable name. Its arguments are kept separately in
        /// TwoWayLocalArgs and TwoWayRemoteArgs.
        /// </summary>
        String TwoWayCompareExecutable { get; set; }

        String TwoWayLocalArgs { get; set; } 

        String TwoWayRemoteArgs { get; set; }

        /// <summary>
        /// The three-way settings are separate from the two-way ones, so a tool may support one
        /// kind of compare without the other.
        /// </summary>
        Boolean SupportsThreeWayCompare { get; set; }

        String ThreeWayCompareExecutable { get; set; }

        String ThreeWayCompareArgs { get; set; } 
        
       /// <summary>
        /// To know whether current preferences for SupportsCompare are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultSupportsCompare();

        /// <summary>
        /// To know whether current preferences for TwoWayCompareExecutable are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultTwoWayCompareExecutable();

        /// <summary>
        /// To know whether current preferences for TwoWayLocalArgs are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultTwoWayLocalArgs();

        /// <summary>
        /// To know whether current preferences for TwoWayRemoteArgs are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultTwoWayRemoteArgs();

        /// <summary>
        /// To know whether current preferences for SupportsThreeWayCompare are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultSupportsThreeWayCompare();

        /// <summary>
        /// To know whether current preferences for ThreeWayCompareExecutable are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultThreeWayCompareExecutable();

        /// <summary>
        /// To know whether current preferences for ThreeWayCompareArgs are default or not
        /// </summary>
        /// <returns></returns>
        Boolean IsDefaultThreeWayCompareArgs();

        /// <summary>
        /// To set the properties to Default values
        /// </summary>
        void SetDefault();
    }
}
