using System;

namespace com.ibm.team.build
{
    /// <summary>
    /// Define a static class to hold the GUIDs as static fields.  This helps
    /// keep the constant values in a single location and provides a single
    /// place to change them if they are ever pasted into the project.
    /// </summary>
    internal static class GuidList
    {

        //generated
        public const string guidBuildPackagePkgString = "44aa4fef-b724-4cb3-a940-db1c0033e0d1";
        /// <summary>
        /// These must match the GUIDs the package and command set are registered with. Changing one
        /// breaks that link.
        /// </summary>
        public const string guidBuildPackageCmdSetString = "850fb3a0-ced6-4036-a218-785b98a0fe3d";
        public const string guidToolWindowPersistanceString = "5b15e747-d4fa-45d4-a21a-60ceb6835278";

        //generated
        public static readonly Guid guidBuildPackagePkg = new Guid(guidBuildPackagePkgString);
        public static readonly Guid guidBuildPackageCmdSet = new Guid(guidBuildPackageCmdSetString);
        /// <summary>
        /// A changed persistence GUID stops the IDE from finding the tool window's saved layout.
        /// </summary>
        public static readonly Guid guidToolWindowPersistance = new Guid(guidToolWindowPersistanceString);

    }
}
