namespace com.ibm.team.scm.common {

    /// <summary>
    /// Paths below the repository's <c>resource/</c> root under which the web UI shows an SCM item
    /// by its item id.
    /// </summary>
    public static class ScmServiceConstants {

        public const string WORKSPACE_SERVICE = "itemOid/com.ibm.team.scm.Workspace";
    }
}
