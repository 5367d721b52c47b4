namespace com.ibm.team.scm.common {

    /// <summary>
    /// Result codes the source control provider returns to the host: success, and a request the
    /// provider does not implement.
    /// </summary>
    public static class ScmConstants {

        public const int S_OK = 0;

        public const int E_NOTIMPL = unchecked((int)0x80004001);
    }
}
