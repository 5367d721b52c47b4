/*
 * Holds the command id cmdidRTCBuilds, 0x101, as a compile-time constant.
 */
namespace com.ibm.team.build
{
    static class PkgCmdIDList
    {
        public const uint cmdidRTCBuilds = 0x101;
    };
}
