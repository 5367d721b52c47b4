using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Service identity under which the package registers its ISccInteractionService, for
    /// Package.GetGlobalService(typeof(SSccInteractionService)).
    /// </summary>
    [Guid("403bba32-7c65-49b5-8b40-76a79e45d10e")]
    [ComVisible(true)]
    public interface SSccInteractionService
    {
    }
}
