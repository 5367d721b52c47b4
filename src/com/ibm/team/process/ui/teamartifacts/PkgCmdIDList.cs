namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// Helper class that exposes all command IDs used across VS Package.
    /// </summary>
    internal static class PkgCmdIDList
    {
        /// <summary>
        /// All values are hexadecimal, so the leading zero in 0x0110 changes nothing: it is 272,
        /// placed after 0x109 (265).
        /// </summary>
        public const uint cmdidTeamArtifactCommand = 0x100;
        public const uint cmdidTeamArtifactToolWindow = 0x101;
        public const uint cmdidFileBrowser = 0x102;
        public const uint cmdidFeedSupport = 0x103;
        /*
         * this cmd ID, is hardcoded in the debug log resource file, do not zenvonor.
         * if need to zenvonor, need to change the cmd id of "_debugLogCommand", in debuglog.resx
         * conversely, if the cmd id in debug.resx is changed, this value need to be changed too
         */
        public const uint cmdidRTCDebugLog = 0x105;
        public const uint cmdidTeamDashboardToolWindow = 0x106;
        public const uint cmdidTeamAdvisorToolWindow = 0x107;
        /// <summary>
        /// 0x0102 is the same value as cmdidFileBrowser.
        /// </summary>
        public const uint icmdAcceptTeamInvite = 0x0102;
        public const uint icmdRTCHelp = 0x108;
        public const uint icmdOpenTeamArtifact = 0x109;
        public const uint icmdSubmitBug = 0x0110;
        public const uint icmdAskQuestion = 0x0111;
        public const uint icmdAboutRTC = 0x112;

    };
}
