/*
 * COM-creatable class whose Initialize call starts the one-time setup held in
 * PackageInitializerHelper.
 */
using System;
using System.Runtime.InteropServices;


namespace com.ibm.team.explorer.initializer
{
    [ComVisible(true)]
    [Guid("AC2AF1D1-E17E-459A-ADC2-3BD47BD8A575")]    
    public class PackageInitializer : IPackageInitializer
    {
        public PackageInitializer()
        {
        }

        public void Initialize()
        {
            // Reading the property is enough, because its getter does the work; the value is
            // discarded.
            var vp = PackageInitializerHelper.DefaultInstance;
        }
    }
}
