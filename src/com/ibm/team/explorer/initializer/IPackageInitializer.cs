/*
 * COM-visible interface, derived from IUnknown, through which COM clients ask for package
 * initialization.
 */
using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.initializer
{
    [ComVisible(true)]
    [Guid("54B6D30E-1BD9-43A7-94BF-D6BEF839CF81")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPackageInitializer
    {
        void Initialize();
    }
}
