using System.Runtime.InteropServices;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Service identity under which the package registers the IDocumentOpenServiceProvider, for
    /// Package.GetGlobalService(typeof(SDocumentOpenServiceProvider)).
    /// </summary>
    [Guid("ff7dd289-a621-4e7c-8281-6a145595f3e2")]
    [ComVisible(true)]
    public interface SDocumentOpenServiceProvider
    {
    }
}
