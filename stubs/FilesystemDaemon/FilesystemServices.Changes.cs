// Stand-in for the local source-control daemon.
namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        private static void RegisterChanges(DaemonHost host, DaemonState state)
        {
        }
    }
}
